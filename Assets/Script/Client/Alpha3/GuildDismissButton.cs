/*
 * Lets the guild master dismiss the guild only after typing its exact name. The button becomes
 * clickable when the input equals the guild name, and a click sends the dismiss command if the
 * character is still master.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Button))]
    public class GuildDismissButton : MonoBehaviour
    {
        public InputField _guildNameInputField;

        // -----
        // methods
        // -----
        public void OnClick()
        {
            if (CharacterManager.Me.GuildCenter.Master)
            {
                CharacterManager.Me.Command.GuildDismiss = true;
            }
        }

        // -----
        // event handlers
        // -----
        private void OnEnable()
        {
            // Each enable clears the field and re-checks, so the button starts disabled unless the
            // guild name is empty.
            _guildNameInputField.text = string.Empty;
            OnValueChanged(string.Empty);
        }

        public void OnValueChanged(string value)
        {
            // Before the game state is ready, or for a non-master, interactability is left
            // unchanged.
            if (GameStateHelper.Ready && CharacterManager.Me.GuildCenter.Master)
            {
                GetComponent<Button>().interactable = value == CharacterManager.Me.GuildCenter.Active.Record.GuildName;
            }
        }
    }
}
