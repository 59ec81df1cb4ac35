/*
 * The forge button for the active recipe. It is interactable only when a recipe is active and
 * forgeable, and a click requests forging that recipe.
 */
namespace Assets.Script.Client.Alpha3 
{
    using DataType;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    public class ItemForge : ListenerObject
    {
        void Awake()
        {
            ActiveRecipeListening = true;
            ItemListening = true;
            RecipeListening = true;
        }

        public void OnClick()
        {
            CharacterManager.Me.Action.RequestStartForge(CharacterManager.Me.RecipeCenter.Active);
        }

        protected override void OnUpdate()
        {
            // The button is set off first, so a missing recipe leaves it disabled.
            GetComponent<Button>().interactable = false;

            var recipe = CharacterManager.Me.RecipeCenter.Active;

            if (recipe == null)
            {
                return;
            }

            GetComponent<Button>().interactable = recipe.Forgeable;
        }
    }
}
