/*
 * Shows the price of learning the active recipe on the attached AssetButtonUpdater, taking the
 * price from the active stage's record while that recipe is not yet learned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(AssetButtonUpdater))]
    public class LearnableRecipePriceUpdater : ListenerObject
    {
        private void Awake()
        {
            ActiveRecipeListening = true;
            RecipeListening = true;
            ResearchListening = true;
        }

        protected override void OnUpdate()
        {
            var recipe = CharacterManager.Me.RecipeCenter.Active;
            if (recipe != null)
            {
                // For a learned recipe, or when no recipe is active, the quantity keeps its last
                // value.
                if (!recipe.Record.Learned)
                {
                    GetComponent<AssetButtonUpdater>().Quantity = CharacterManager.Me.StageCenter.Active.Record.RecipePriceAsRPoint;
                }
            }
        }
    }
}
