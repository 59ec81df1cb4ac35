/*
 * Each time this object is enabled, and only once GameStateHelper reports ready, fills its Text
 * with the guild name currently typed on the NoGuildTab.
 */
namespace Assets.Script.Client.Alpha3 
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Text))]
    public class GuildRegistrationDescriptionUpdater : MonoBehaviour
    {
        void OnEnable()
        {
            if (GameStateHelper.Ready)
            {
                GetComponent<Text>().text = $"길드명 : [{FindObjectOfType<NoGuildTab>()._registrationInputField.text}]";
            }
        }
    }
}
