/*
 * Shows the active recipe's current result item quantity in the attached Text, which is cached in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Text))]
    public class ProductQuantityUpdater : ListenerObject
    {
        private Text _text;

        private void Awake()
        {
            ActiveRecipeListening = true;
            ItemListening = true;
            RecipeListening = true;
            _text = GetComponent<Text>();
        }

        protected override void OnUpdate()
        {
            var recipe = CharacterManager.Me.RecipeCenter.Active;
            if (recipe != null)
            {
                var text = recipe.CurrentResultItemQuantity.ToString("N0");
                // The text is written only when the formatted string changes; "N0" gives no
                // decimals and adds group separators, such as "12,345" for 12345 in an English
                // culture.
                if (text != _text.text)
                {
                    _text.text = text;
                }
            }
        }
    }
}
