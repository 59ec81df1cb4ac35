/*
 * Drives a supply button for the active recipe. OnUpdate enables the Button only when the active
 * recipe has a suppliable result item, and OnClick asks the player's Action to start supplying the
 * first such item.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Button))]
    public class ItemSupply : ListenerObject
    {
        private void Awake()
        {
            ActiveRecipeListening = true;
            ItemListening = true;
        }

        public void OnClick()
        {
            CharacterManager.Me.Action.RequestStartSupply(
                    CharacterManager.Me.RecipeCenter.Active.ResultItems.
                    FirstOrDefault(t => t.Suppliable));
        }

        protected override void OnUpdate()
        {
            // The button is disabled first so that, with no active recipe, it stays off.
            GetComponent<Button>().interactable = false;
            var recipe = CharacterManager.Me.RecipeCenter.Active;
            if (recipe == null)
                return;

            GetComponent<Button>().interactable =
               recipe.ResultItems.Any(t => t.Suppliable);
        }
    }
}
