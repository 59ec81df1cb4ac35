/*
 * Mirrors the newest chat message in a single compact line and opens the full chat window when
 * clicked. It listens to the static message-added event from Awake until OnDestroy.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class ChatLine : MonoBehaviour
    {
        public ChatWindow  _chatWindow;
        public MessageEntry _messageEntry;

        void Awake()
        {
            MessageManager.OnAdded += MessageManager_OnAdded;
        }

        void MessageManager_OnAdded(Message[] values)
        {
            // Only the last message of a batch is shown; earlier ones in the same batch are
            // skipped.
            var row            = values.Last();
            var lines          = MessageEntry.SplitMessageByLength(_messageEntry._messageText, row.Record.Message);
            // Keeps just the first piece of the text as split for the width of the entry's text
            // field.
            _messageEntry.Message       =  lines[0];
            // Local time on a 12-hour clock, with no AM/PM marker.
            _messageEntry.Time          =  row.Record.Time.ToLocalTime().ToString("hh:mm:ss");
            if (string.IsNullOrWhiteSpace(row.Record.TalkerGuildName))
            {
                _messageEntry.TalkerName    =  row.Record.TalkerName;
            }
            else
            {
                // Guild members get their guild name on a second line, tinted green-yellow by a
                // rich-text color tag.
                _messageEntry.TalkerName    =  $"{row.Record.TalkerName}{Environment.NewLine}<color=#ADFF2FFF>[{row.Record.TalkerGuildName}]</color>";
            }
        }

        public void OnClick()
        {
            {
                _chatWindow.Show();
            }
        }

        void OnDestroy()
        {
            // Detaches from the static event, which would otherwise keep calling into this
            // destroyed object.
            MessageManager.OnAdded -= MessageManager_OnAdded;
        }
    }
}
