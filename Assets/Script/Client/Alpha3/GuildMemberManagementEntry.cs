/*
 * One row of the guild management list, bound to a character through ActiveCharacter. Each update
 * shows the character's name, eviction cost and status, then chooses which buttons to show. A
 * character already in a guild gets one of two evict buttons, depending on whether its record is
 * alive. Anyone else gets approve and deny for a sign-up request, or cancel for a pending
 * invitation. Each button handler writes the character's instance id into the matching field of
 * the player's Command object.
 */
namespace Assets.Script.Client.Alpha3 
{
    using System;
    using UnityEngine.UI;

    public class GuildMemberManagementEntry : ListenerObject
    {
        private Character _activeCharacter;
        public Button _approvalButton;
        public Button _cancelInviteButton;
        public Button _deniedButton;
        public Button _evictButton1;
        public Button _evictButton2;
        public Text _nameText;
        public Text _quantityText;
        public Text _statusText;

        public Character ActiveCharacter
        {
            get => _activeCharacter;
            set => _activeCharacter = value;
        }

        void Awake()
        {
            CharacterListening = true;
            GuildRequestListening = true;
        }

        public void OnApprovalClick()
        {
            CharacterManager.Me.Command.GuildMemberSignUpAcceptCharacterInstanceId = _activeCharacter.Record.InstanceId;
        }

        public void OnCancelInviteClick()
        {
            CharacterManager.Me.Command.GuildMemberInvitationCancelCharacterInstanceId = _activeCharacter.Record.InstanceId;
        }

        public void OnDeniedClick()
        {
            CharacterManager.Me.Command.GuildMemberSignUpRejectCharacterInstanceId = _activeCharacter.Record.InstanceId;
        }

        public void OnEvictClick()
        {
            // Eviction waits for confirmation: only the OK callback records the id, and null is
            // passed for the cancel callback.
            MessageBoxPanel.ShowOkCancel($"[{_activeCharacter.Record.NameWithTag}]{Environment.NewLine}{Environment.NewLine}이 길드원을 추방합니까?", () =>
            {
                CharacterManager.Me.Command.GuildMemberEvictionCharacterInstanceId = _activeCharacter.Record.InstanceId;
            }, null);
        }

        protected override void OnUpdate()
        {
            // The row draws nothing until a character is assigned through ActiveCharacter.
            if (_activeCharacter == null)
            {
                return;
            }

            _nameText.text = _activeCharacter.FullName;
            // The "N0" format adds group separators and drops decimals; for example, 12345 shows
            // as 12,345 under an English culture.
            _quantityText.text = _activeCharacter.Record.GuildMemberEvictCostAsGold.ToString("N0");
            _statusText.text = _activeCharacter.StatusString;

            if (_activeCharacter.GuildCenter.Active != null)
            {
                _approvalButton.gameObject.SetActive(false);
                _cancelInviteButton.gameObject.SetActive(false);
                _deniedButton.gameObject.SetActive(false);
                // A guild member shows exactly one evict button: the first when its record is not
                // alive, the second when it is.
                _evictButton1.gameObject.SetActive(!_activeCharacter.Record.Alive);
                _evictButton2.gameObject.SetActive(_activeCharacter.Record.Alive);
            }
            else
            {
                // Approve and deny use the same sign-up check, so they always appear and disappear
                // together.
                _approvalButton.gameObject.SetActive(CharacterManager.Me.GuildRequestCenter.HasSignUpRequest(_activeCharacter.Record.InstanceId));
                _cancelInviteButton.gameObject.SetActive(CharacterManager.Me.GuildRequestCenter.HasInviteWaitRequest(_activeCharacter.Record.InstanceId));
                _deniedButton.gameObject.SetActive(CharacterManager.Me.GuildRequestCenter.HasSignUpRequest(_activeCharacter.Record.InstanceId));
                _evictButton1.gameObject.SetActive(false);
                _evictButton2.gameObject.SetActive(false);
            }
        }
    }
}
