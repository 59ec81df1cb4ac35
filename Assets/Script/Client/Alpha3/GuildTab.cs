/*
 * Shows the active guild's panel: its member count and name, plus a member list kept in step with
 * the guild's members. The panel has four views (contents, member management, master settings and
 * member settings), and the code switches between them so only one is active. Enabling the tab
 * resets it to the contents view. The close button steps back one level: from member management to
 * settings, from settings to contents, and from contents it closes the guild window. A change in
 * the record's member count sets the member list update command.
 */
namespace Assets.Script.Client.Alpha3 
{
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class GuildTab : ListenerObject
    {
        public GameObject _contents;
        public Text _countText;
        public GuildWindow _guildWindow;
        /// <summary>
        /// Holds the last member count seen. It starts at zero, so the first update with a non-zero
        /// count also sets the list update command.
        /// </summary>
        private int _memberCount;
        public ListBox _memberList;
        public GameObject _memberManagement;
        public Text _nameText;
        public GameObject _settingsForMaster;
        public GameObject _settingsForMember;

        void Awake()
        {
            CharacterListening = true;
            GuildListening = true;
            GuildRequestListening = true;
            GuildSearchListening = true;
            OnEnabled += GuildTab_OnEnabled;
        }

        void GuildTab_OnEnabled()
        {
            _contents.SetActive(true);
            _memberManagement.SetActive(false);
            _settingsForMaster.SetActive(false);
            _settingsForMember.SetActive(false);
        }

        public void OnCloseButtonClick()
        {
            if (_memberManagement.activeSelf)
            {
                // Member management steps back to the settings view for the player's role, not
                // straight to contents.
                OnSettingsButtonClick();
            }
            else if (_settingsForMaster.activeSelf || _settingsForMember.activeSelf)
            {
                _contents.SetActive(true);
                _memberManagement.SetActive(false);
                _settingsForMaster.SetActive(false);
                _settingsForMember.SetActive(false);
            }
            else
            {
                _guildWindow.gameObject.SetActive(false);
            }
        }

        public void OnSettingsButtonClick()
        {
            if (CharacterManager.Me.GuildCenter.Master)
            {
                _contents.SetActive(false);
                _memberManagement.SetActive(false);
                _settingsForMaster.SetActive(true);
                _settingsForMember.SetActive(false);
            }
            else
            {
                _contents.SetActive(false);
                _memberManagement.SetActive(false);
                _settingsForMaster.SetActive(false);
                _settingsForMember.SetActive(true);
            }
        }

        protected override void OnUpdate()
        {
            var guild = CharacterManager.Me.GuildCenter.Active;

            if (guild == null)
            {
                // The tab expects an active guild; without one it logs a warning and leaves the
                // texts and list unchanged.
                Log.Warning("WHAT?");
                return;
            }

            if (guild.Record.MemberCount != _memberCount)
            {
                _memberCount = guild.Record.MemberCount;

                CharacterManager.Me.Command.GuildMemberListUpdate = true;
            }

            _countText.text = $"인원수({guild.Record.MemberCount}/{guild.Record.MaxMemberCount})";
            _nameText.text = guild.Record.GuildName;

            UpdateMemberList();
        }

        void UpdateMemberList()
        {
            var guild = CharacterManager.Me.GuildCenter.Active;

            if (guild == null)
            {
                return;
            }

            var members = guild.CharacterCenter.All.ToArray();

            // Rows whose member is no longer in the guild are removed in one call, which takes an
            // array of their game objects.
            _memberList.Remove(_memberList.GetAllEntries<GuildMemberEntry>()
                .Where(t => false == members.Contains(t.Member))
                .Select(t => t.gameObject)
                .ToArray());

            // Except compares against the rows left after removal and also drops duplicates. For
            // example, with members A, B and C and rows for B and D, D's row was just removed and
            // A and C each get one new row.
            var addElements = members
                .Except(_memberList.GetAllEntries<GuildMemberEntry>().Select(t => t.Member))
                .ToArray();

            foreach (var row in addElements)
            {
                _memberList.Add<GuildMemberEntry>(t =>
                {
                    t.Member = row;
                });
            }

            _memberList.SetViewHeight();
        }
    }
}
