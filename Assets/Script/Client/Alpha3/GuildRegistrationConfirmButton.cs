/*
 * Confirms creation of a new guild. The button is usable only while the player has no active guild
 * and holds enough gold for the registration cost. Clicking it copies the name typed on the
 * NoGuildTab into the registration command and hides the dialog root.
 */
namespace Assets.Script.Client.Alpha3 
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    public class GuildRegistrationConfirmButton : ListenerObject
    {
        public GameObject _root;

        void Awake()
        {
            CharacterListening = true;
            ItemListening = true;
            GuildListening = true;
            GuildRequestListening = true;
        }

        public void OnOk()
        {
            // The name is read from the NoGuildTab's field at click time, so a NoGuildTab must
            // exist in the scene.
            CharacterManager.Me.Command.GuildRegistrationName = FindObjectOfType<NoGuildTab>()._registrationInputField.text;
            _root.SetActive(false);
        }

        protected override void OnUpdate()
        {
            var guild = CharacterManager.Me.GuildCenter.Active;

            GetComponent<Button>().interactable
                = guild == null
                && CharacterManager.Me.ItemCenter.HasGold(CharacterManager.Me.Record.GuildRegistrationCostAsGold);
        }
    }
}
