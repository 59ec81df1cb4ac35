/*
 * Lets a member leave only after typing the guild's exact name. Every guild or guild request
 * update clears the field and re-checks, disabling the button again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class GuildLeavingButton : ListenerObject
    {
        public InputField _guildNameInputField;

        // -----
        // event handlers
        // -----
        private void Awake()
        {
            GuildListening = true;
            GuildRequestListening = true;
        }

        // -----
        // methods
        // -----
        public void OnClick()
        {
            // The click sends the leave command without re-checking the typed name; the button's
            // interactable state is the only guard.
            CharacterManager.Me.Command.GuildMemberLeave = true;
        }

        protected override void OnUpdate()
        {
            _guildNameInputField.text = string.Empty;
            OnValueChanged(string.Empty);
        }

        public void OnValueChanged(string value)
        {
            Guild guild = CharacterManager.Me.GuildCenter.Active;
            GetComponent<Button>().interactable = value == guild.Record.GuildName;
        }
    }
}
