/*
 * A sell button for the active recipe's results. It is interactable only when a recipe is active
 * and at least one result item is sellable, and a click requests selling the first sellable
 * result.
 */
namespace Assets.Script.Client.Alpha3 
{
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    public class ItemSell : ListenerObject
    {
        void Awake()
        {
            ActiveRecipeListening = true;
            ItemListening = true;
        }

        public void OnClick()
        {
            CharacterManager.Me.Action.RequestStartSell(CharacterManager.Me.RecipeCenter.Active.ResultItems.FirstOrDefault(t => t.Sellable));
        }

        protected override void OnUpdate()
        {
            // The button starts disabled, so a missing recipe leaves it off.
            GetComponent<Button>().interactable = false;

            var recipe = CharacterManager.Me.RecipeCenter.Active;

            if (recipe == null)
            {
                return;
            }

            GetComponent<Button>().interactable = recipe.ResultItems.Any(t => t.Sellable);
        }
    }
}
