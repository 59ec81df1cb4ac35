/*
 * Drives the create-character button from a name field: the button is clickable only while the
 * name is non-empty. A click sends a CharacterChoice packet with instance id 0 and that name.
 */
using Assets.Script.Packets;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Title
{
    [RequireComponent(typeof(Button))]
    public class CharacterCreateButton : MonoBehaviour
    {
        string _characterName;

        public void OnClick()
        {
            PacketManager.Send(new CharacterChoice
            {
                CharacterInstanceId = 0,
                CharacterName = _characterName
            });
        }

        void OnEnable()
        {
            // Each time the button is shown, the stored name is reset and the button disabled.
            OnValueChanged(string.Empty);
        }

        public void OnValueChanged(string value)
        {
            GetComponent<Button>().interactable = value.Length > 0;
            _characterName = value;
        }
    }
}
