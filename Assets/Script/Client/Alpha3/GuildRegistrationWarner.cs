/*
 * Explains why a guild cannot be created. If the player already belongs to a guild, it shows a
 * message naming that guild. Otherwise it shows a not-enough-gold message, but only while gold is
 * below the registration cost. The root is therefore visible in exactly the cases where the
 * registration confirm button is disabled.
 */
namespace Assets.Script.Client.Alpha3 
{
    using UnityEngine;
    using UnityEngine.UI;

    public class GuildRegistrationWarner : ListenerObject
    {
        public GameObject _root;
        public Text _text;

        void Awake()
        {
            CharacterListening = true;
            ItemListening = true;
            GuildListening = true;
            GuildRequestListening = true;
        }

        protected override void OnUpdate()
        {
            var guild = CharacterManager.Me.GuildCenter.Active;

            if (guild != null)
            {
                _root.SetActive(true);
                _text.text = $"이미 {guild.Record.GuildName} 길드에 소속되어 있어서 새 길드를 만들 수 없습니다.";
            }
            else
            {
                _root.SetActive(!CharacterManager.Me.ItemCenter.HasGold(CharacterManager.Me.Record.GuildRegistrationCostAsGold));
                // The text is set even while the root is hidden, so it is already correct when
                // gold falls short.
                _text.text = "골드가 부족합니다.";
            }
        }
    }
}
