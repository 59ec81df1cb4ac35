/*
 * Runs the guild search list for a player without a guild. A search is issued by writing a name
 * and a start position to the player's Command: on enable with an empty list, on a changed
 * keyword, and when the scroll value's y reaches 1. OnUpdate adds new results to the list box. The
 * registration button is enabled only for non-blank input.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class NoGuildTab : ListenerObject
    {
        public InputField _keywordInputField;
        public ListBox _listBox;
        public Button _registrationButton;
        public InputField _registrationInputField;

        private string _previousKeyword;

        private void Awake()
        {
            GuildListening = true;
            GuildSearchListening = true;

            OnEnabled += NoGuildTab_OnEnabled;
        }

        private void NoGuildTab_OnEnabled()
        {
            if (GameStateHelper.Ready)
            {
                _previousKeyword = string.Empty;
                _registrationInputField.text = string.Empty;

                // Called directly so the button state matches the just-cleared field.
                OnValueChanged(_registrationInputField.text);

                // A search is sent only for an empty list, so re-enabling the tab keeps the
                // results already loaded.
                if (!_listBox.All.Any())
                {
                    CharacterManager.Me.Command.GuildSearchName = _previousKeyword;
                    CharacterManager.Me.Command.GuildSearchPosition = 0;
                }
            }
        }

        public void OnScrollValueChanged(Vector2 pos)
        {
            if (pos.y >= 1)
            {
                CharacterManager.Me.Command.GuildSearchName = _previousKeyword;
                // The next request starts after the entries already listed: with 20 entries, it
                // asks from position 20.
                CharacterManager.Me.Command.GuildSearchPosition = _listBox.All.Count();
            }
        }

        public void OnSearchClick()
        {
            // Repeating the same keyword sends nothing; a new one clears the list and restarts at
            // position 0.
            if (_keywordInputField.text != _previousKeyword)
            {
                _previousKeyword = _keywordInputField.text;
                _listBox.Clear();
                CharacterManager.Me.Command.GuildSearchName = _previousKeyword;
                CharacterManager.Me.Command.GuildSearchPosition = 0;
            }
        }

        protected override void OnUpdate()
        {
            var currents = _listBox.GetAllEntries<GuildCandidateEntry>().Select(t => t.ActiveGuild).ToArray();
            // Full guilds are dropped, and guilds already shown are skipped by comparing against
            // each entry's ActiveGuild.
            var newGuilds = GuildManager.SearchResult.Where(t => t.Record.MemberCount < t.Record.MaxMemberCount).Except(currents).ToArray();
            foreach (var row in newGuilds)
            {
                _listBox.Add<GuildCandidateEntry>(t =>
                    {
                        t.ActiveGuild = row;
                    });
            }

            _listBox.SetViewHeight();
        }

        public void OnValueChanged(string value)
        {
            _registrationButton.interactable = !string.IsNullOrWhiteSpace(value);
        }
    }
}
