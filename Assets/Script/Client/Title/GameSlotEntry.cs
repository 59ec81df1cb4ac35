/*
 * Shows one character slot on the title screen. A filled slot shows the character's play time,
 * name, tag and status, and an empty slot shows the create option. Setting ActiveCharacter redraws
 * the entry, and it redraws again whenever user data arrives. The start and delete buttons act on
 * whichever character is assigned at click time and send packets through PacketManager, while
 * create opens the new-name window.
 */
using System;
using Assets.Script.Packets;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Title
{
    public class GameSlotEntry : MonoBehaviour
    {
        Character _activeCharacter;
        public Text _createTimeText;
        public GameObject _emptyRoot;
        public Text _nameText;
        public Text _statusText;
        public GameObject _usedRoot;

        void Awake()
        {
            // Subscribed in Awake and removed in OnDestroy; until ActiveCharacter is set, a redraw
            // shows the empty slot.
            GameStateHelper.OnMyUserDataReceived += GameStateHelper_OnMyUserDataReceived;
        }

        void GameStateHelper_OnMyUserDataReceived()
        {
            if (_activeCharacter != null)
            {
                _emptyRoot.SetActive(false);
                _usedRoot.SetActive(true);
                // Example: 90061 seconds is 1 day, 1 hour, 1 minute and 1 second; the format gets
                // days, a line break, hours, minutes and seconds in that order.
                TimeSpan playTime = TimeSpan.FromSeconds(_activeCharacter.Record.PlayTimeSeconds);
                _createTimeText.text = string.Format(LocaleStringManager.Table["$playtimefmt"], playTime.Days, Environment.NewLine, playTime.Hours, playTime.Minutes, playTime.Seconds);
                _nameText.text = $"{_activeCharacter.Record.Name}{Environment.NewLine}#{_activeCharacter.Record.Tag}";
                // Win is checked only for living characters; a dead one shows the dead status
                // whatever Win holds.
                if (_activeCharacter.Record.Alive)
                {
                    if (_activeCharacter.Record.Win)
                    {
                        _statusText.color = new Color(0.67843f, 1f, 0.18431f);
                        _statusText.text = LocaleStringManager.Table["$win"];
                        return;
                    }
                    _statusText.color = Color.white;
                    _statusText.text = LocaleStringManager.Table["$alive"];
                    return;
                }
                _statusText.color = new Color(1f, 0.17647f, 0f);
                _statusText.text = LocaleStringManager.Table["$dead"];
                return;
            }
            _emptyRoot.SetActive(true);
            _usedRoot.SetActive(false);
        }

        public void OnCreateClick()
        {
            TitleMainLoop.ShowNewCharacterNameWindow();
        }

        public void OnDeleteClick()
        {
            // The message uses the current character now, but the delete packet reads
            // _activeCharacter only when OK is pressed; both need a non-null character.
            MessageBoxPanel.ShowOkCancel(string.Format(LocaleStringManager.Table["$dccfmt"], _activeCharacter.Record.NameWithTag, Environment.NewLine), delegate
                {
                    PacketManager.Send(new CharacterDelete
                    {
                        CharacterInstanceId = _activeCharacter.Record.InstanceId
                    });
                }, null);
        }

        void OnDestroy()
        {
            GameStateHelper.OnMyUserDataReceived -= GameStateHelper_OnMyUserDataReceived;
        }

        public void OnStartClick()
        {
            // Chooses an existing character by id with an empty name, unlike the create button,
            // which sends id 0 with a name.
            PacketManager.Send(new CharacterChoice
            {
                CharacterInstanceId = _activeCharacter.Record.InstanceId,
                CharacterName = string.Empty
            });
        }

        public Character ActiveCharacter
        {
            get
            {
                return _activeCharacter;
            }
            set
            {
                _activeCharacter = value;
                GameStateHelper_OnMyUserDataReceived();
            }
        }
    }
}
