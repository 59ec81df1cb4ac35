namespace Assets.Script.Client.Alpha3
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The workshop: toggle 0 is the recipe tab, with the list and the detail of the active recipe;
    /// toggle 1 is the resource tab.
    /// </summary>
    public class WorkshopWindow : MonoBehaviour
    {
        public RecipeDetail _recipeDetail;
        public Toggle[] _toggles;

        /// <summary>
        /// Opens the window and selects the toggle at index; an index past the end only opens the
        /// window.
        /// </summary>
        void Show(int index)
        {
            gameObject.SetActive(true);

            if (index < _toggles.Length)
            {
                _toggles[index].isOn = true;
            }
        }

        public void ShowRecipe()
        {
            // The list comes first; hiding the detail also clears the active recipe.
            _recipeDetail.gameObject.SetActive(false);
            Show(0);
        }

        public void ShowRecipeDetail(Recipe recipe)
        {
            Show(0);
            CharacterManager.Me.RecipeCenter.ChangeActiveRecipe(recipe);
            _recipeDetail.gameObject.SetActive(true);
        }

        public void ShowResource()
        {
            Show(1);
        }
    }
}
