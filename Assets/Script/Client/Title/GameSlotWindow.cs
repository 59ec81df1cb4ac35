/*
 * Builds the title screen's slot list from the local user's characters: one entry per character,
 * then empty entries up to MaxCharacterSlot. The list is rebuilt in Awake and again whenever user
 * data or a character deletion arrives. Both subscriptions are removed in OnDestroy.
 */
using System;
using System.Linq;

namespace Assets.Script.Client.Title
{
    using UnityEngine;

    public class GameSlotWindow : MonoBehaviour
    {
        public ListBox _listBox;

        void Awake()
        {
            GameStateHelper.OnMyCharacterDeleteReceived += GameStateHelper_OnMyCharacterDeleteReceived;
            GameStateHelper.OnMyUserDataReceived += GameStateHelper_OnMyUserDataReceived;
            GameStateHelper_OnMyUserDataReceived();
        }

        void GameStateHelper_OnMyCharacterDeleteReceived()
        {
            GameStateHelper_OnMyUserDataReceived();
        }

        void GameStateHelper_OnMyUserDataReceived()
        {
            // With no list box assigned, every refresh does nothing.
            if (_listBox == null)
                return;

            _listBox.Clear();

            // A snapshot, so the count used below matches the characters added.
            var characters = UserManager.Me.CharacterCenter.All.ToArray();
            foreach (var character in characters)
            {
                // Each loop pass has its own character variable, so each delegate assigns its own
                // character.
                _listBox.Add(delegate (GameSlotEntry t)
                {
                    t.ActiveCharacter = character;
                });
            }

            // Example: 3 slots and 1 character add 2 empty entries; more characters than slots add
            // none.
            int rowCount = Math.Max(UserManager.Me.Record.MaxCharacterSlot - characters.Length, 0);
            for (int i = 0; i < rowCount; i++)
            {
                _listBox.Add(delegate (GameSlotEntry t)
                {
                    t.ActiveCharacter = null;
                });
            }

            _listBox.SetViewHeight();
        }

        void OnDestroy()
        {
            GameStateHelper.OnMyCharacterDeleteReceived -= GameStateHelper_OnMyCharacterDeleteReceived;
            GameStateHelper.OnMyUserDataReceived -= GameStateHelper_OnMyUserDataReceived;
        }
    }
}
