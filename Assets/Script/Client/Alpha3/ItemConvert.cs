/*
 * A button that starts converting an item of the configured role. It is interactable only while
 * some item of that role is convertible, and a click requests conversion of the first such item.
 */
namespace Assets.Script.Client.Alpha3 
{
    using DataType;
    using System.Linq;
    using UnityEngine.UI;

    [UnityEngine.RequireComponent(typeof(Button))]
    public class ItemConvert : ListenerObject
    {
        public ItemRoleType _itemRole;

        void Awake()
        {
            ItemListening = true;
        }

        public void OnClick()
        {
            var item = CharacterManager.Me.ItemCenter.FindAllByRole(_itemRole).FirstOrDefault(t => t.Convertible);

            // If no convertible item exists at click time, the click does nothing.
            if (item != null)
            {
                CharacterManager.Me.Action.RequestStartConvert(item);
            }
        }

        protected override void OnUpdate()
        {
            GetComponent<Button>().interactable = CharacterManager.Me.ItemCenter.FindAllByRole(_itemRole).Any(t => t.Convertible);
        }
    }
}
