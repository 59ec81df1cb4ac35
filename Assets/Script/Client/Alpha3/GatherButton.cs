/*
 * Enables the button while the character holds any gatherable item of the chosen role; a click
 * asks to start gathering with the first such item.
 */
using Assets.Script.DataType;
using Assets.Script.Packets;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Button))]
    public class GatherButton : ListenerObject
    {
        // -----
        // variables
        // -----
        public ItemRoleType _itemRole;

        // -----
        // event handlers
        // -----
        private void Awake()
        {
            ItemListening = true;
        }

        // -----
        // methods
        // -----
        public void OnClick()
        {
            // The first gatherable item in FindAllByRole's order is used; when none remains at
            // click time, nothing is requested.
            Item item = CharacterManager.Me.ItemCenter.FindAllByRole(_itemRole).Where(t => t.Gatherable).FirstOrDefault();
            if (item != null)
            {
                CharacterManager.Me.Action.RequestStartGather(item);
            }
        }

        protected override void OnUpdate()
        {
            // Interactability is recomputed on each update with the same filter OnClick uses.
            GetComponent<Button>().interactable = CharacterManager.Me.ItemCenter.FindAllByRole(_itemRole).Where(t => t.Gatherable).Any();
        }
    }
}
