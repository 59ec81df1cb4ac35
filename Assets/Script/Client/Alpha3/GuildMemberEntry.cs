/*
 * Shows one guild member's full name and an online or offline label, refreshed on character
 * updates once Member is set.
 */
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class GuildMemberEntry : ListenerObject
    {
        private Character _member;
        public Text _nameText;
        public Text _statusText;
        public Character Member { get => _member; set => _member = value; }

        private void Awake()
        {
            CharacterListening = true;
        }

        protected override void OnUpdate()
        {
            if (_member != null)
            {
                _nameText.text = _member.FullName;
                // The Korean labels read online and offline.
                _statusText.text = _member.Record.Online ? "접속 중" : "오프라인";
            }
        }
    }
}
