/*
 * Shows chat messages in a list box, subscribing to MessageManager.OnAdded from Awake until
 * OnDestroy. Each incoming message is split into lines sized against the dummy entry's text
 * component, and each line becomes one entry. Submitted input becomes the player's chat command
 * only when the game state is ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	public class ChatWindow : MonoBehaviour
	{
		public MessageEntry _dummy;
		public ListBox _listBox;

		private void Awake()
		{
			MessageManager.OnAdded += MessageManager_OnAdded;
		}

		private void MessageManager_OnAdded(Message[] values)
		{
			// 어웨이크에서 받았는데 Start가 실행되기 전에 값이 들어오면 리스트 박스가 null이다 ..
			// 씬 로딩 중에 채팅 데이터를 받으면 발생하는 현상 ..
			if (_listBox == null)
				return;

			// The trim happens before the new lines are added, so the list can grow past 200 after
			// this call; for example, at 205 entries the 5 oldest go first.
			var diff = _listBox.All.Count() - 200;
			if (diff > 0)
			{
				var items = _listBox.All.Take(diff).ToArray();
				_listBox.Remove(items);
			}

			foreach (var value in values)
			{
				var lines = MessageEntry.SplitMessageByLength(_dummy._messageText, value.Record.Message);
				for (int i = 0; i < lines.Length; i++)
				{
					_listBox.Add<MessageEntry>(t =>
					{
						t.Message = lines[i];
						// The first line carries the talker name and the last carries the local
						// time, so a one-line message gets both.
						if (i == 0)
						{
							if (string.IsNullOrWhiteSpace(value.Record.TalkerGuildName))
							{
								t.TalkerName = value.Record.TalkerName;
							}
							else
							{
								t.TalkerName = string.Format("{0}{1}<color=#ADFF2FFF>[{2}]</color>", value.Record.TalkerName, Environment.NewLine, value.Record.TalkerGuildName);
							}
						}

						if (i == lines.Length - 1)
						{
							t.Time = value.Record.Time.ToLocalTime().ToString("hh:mm:ss");
						}
					});
				}
			}

			_listBox.SetViewHeight();
		}

		private void OnDestroy()
		{
			MessageManager.OnAdded -= MessageManager_OnAdded;
		}

		public void OnInputEnd(string value)
		{
			if (GameStateHelper.Ready)
				CharacterManager.Me.Command.ChatMessage = value;
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}
	}
}
