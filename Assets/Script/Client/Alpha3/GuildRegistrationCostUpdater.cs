/*
 * On each update, copies the player's guild registration cost string into the attached Text.
 */
namespace Assets.Script.Client.Alpha3 
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Text))]
    public class GuildRegistrationCostUpdater : ListenerObject
    {
        void Awake()
        {
            CharacterListening = true;
        }

        protected override void OnUpdate()
        {
            GetComponent<Text>().text = CharacterManager.Me.GuildRegistrationCostString;
        }
    }
}
