/*
 * A research button that is interactable when the player's action reports research as possible,
 * and that requests the start of research on click.
 */
namespace Assets.Script.Client.Alpha3 
{
    using UnityEngine.UI;

    [UnityEngine.RequireComponent(typeof(Button))]
    public class ItemResearch : ListenerObject
    {
        void Awake()
        {
            ItemListening = true;
        }

        public void OnClick()
        {
            CharacterManager.Me.Action.RequestStartResearch();
        }

        protected override void OnUpdate()
        {
            GetComponent<Button>().interactable = CharacterManager.Me.Action.Researchable;
        }
    }
}
