/*
 * Shows one guild the character can apply to. The row holds an automatic or manual acceptance
 * label, member count, master, name and sign-up gold cost. Assigning ActiveGuild fills these
 * labels and then calls OnUpdate. OnUpdate shows the cancel button while a sign-up request to this
 * guild is pending, and the sign-up button otherwise.
 */
using Assets.Script.DataType;
using Assets.Script.Packets;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class GuildCandidateEntry : ListenerObject
    {
        private Guild _activeGuild;
        public Image _approvalImage;
        public Text _approvalText;
        public Button _cancelButton;
        public Text _countText;
        public Text _masterText;
        public Text _nameText;
        public Text _quantityText;
        public Button _signUpButton;
        public Guild ActiveGuild
        {
            get => _activeGuild;
            set
            {
                _activeGuild = value;
                _approvalImage.gameObject.SetActive(_activeGuild.Record.AutomaticAcceptance);
                // The Korean labels read automatic acceptance and manual acceptance.
                _approvalText.text = _activeGuild.Record.AutomaticAcceptance ? "자동 수락" : "수동 수락";
                _countText.text = string.Format("{0:N0}/{1:N0}", _activeGuild.Record.MemberCount, _activeGuild.Record.MaxMemberCount);
                _masterText.text = _activeGuild.Record.MasterName;
                _nameText.text = _activeGuild.Record.GuildName;
                // N0 prints the cost with group separators and no decimals, for example 15000 as
                // 15,000 in an English culture.
                _quantityText.text = _activeGuild.Record.SignUpCostAsGold.ToString("N0");
                OnUpdate();
            }
        }

        private void Awake()
        {
            GuildListening = true;
            GuildRequestListening = true;
            ItemListening = true;
        }

        public void OnCancelClick()
        {
            CharacterManager.Me.Command.GuildMemberSignUpCancel = _activeGuild.Record.InstanceId;
        }

        public void OnSignUpClick()
        {
            // Guilds with automatic acceptance get the sign-up command at once; manual ones show a
            // confirmation first.
            if (_activeGuild.Record.AutomaticAcceptance)
            {
                CharacterManager.Me.Command.GuildMemberSignUp = _activeGuild.Record.InstanceId;
            }
            else
            {
                // The Korean text warns that the master handles requests by hand, so acceptance
                // can take time. It adds that the fee is taken when applying and returned on
                // cancelling. Only OK sends the command.
                MessageBoxPanel.ShowOkCancel("이 길드는 가입 요청을 길드장이 수동으로 처리하기 때문에 수락될 때까지 시일이 걸릴 수도 있습니다. 가입 요청을 하시겠습니까? (가입비는 신청 시 차감되고, 취소 시 돌려받을 수 있습니다)", () => CharacterManager.Me.Command.GuildMemberSignUp = _activeGuild.Record.InstanceId, null);
            }
        }

        protected override void OnUpdate()
        {
            // Refreshes before ActiveGuild is assigned do nothing.
            if (_activeGuild != null)
            {
                if (CharacterManager.Me.GuildRequestCenter.HasSignUpWaitRequest(_activeGuild.Record.InstanceId))
                {
                    _cancelButton.gameObject.SetActive(true);
                    _signUpButton.gameObject.SetActive(false);
                }
                else
                {
                    _cancelButton.gameObject.SetActive(false);
                    _signUpButton.gameObject.SetActive(true);
                }
            }
        }
    }
}
