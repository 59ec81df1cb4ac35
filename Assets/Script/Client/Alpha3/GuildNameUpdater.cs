/*
 * Shows the player's active guild name next to its image, and hides both the image and the text
 * when there is no active guild.
 */
namespace Assets.Script.Client.Alpha3 
{
    using UnityEngine.UI;

    public class GuildNameUpdater : ListenerObject
    {
        public Image _image;
        public Text _text;

        void Awake()
        {
            CharacterListening = true;
            GuildListening = true;
        }

        protected override void OnUpdate()
        {
            var guild = CharacterManager.Me.GuildCenter.Active;

            if (guild != null)
            {
                _image.gameObject.SetActive(true);
                _text.gameObject.SetActive(true);
                _text.text = guild.Record.GuildName;
            }
            else
            {
                // The old name stays in the hidden text until a guild is active again and
                // overwrites it.
                _image.gameObject.SetActive(false);
                _text.gameObject.SetActive(false);
            }
        }
    }
}
