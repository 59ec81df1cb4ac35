/*
 * Switches two groups of objects by whether the active recipe is learned: _ons are shown for a
 * learned recipe, and _offs otherwise, including when no recipe is active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class LearnedRecipeAdditive : ListenerObject
    {
        public GameObject[] _offs;
        public GameObject[] _ons;

        private void Awake()
        {
            ActiveRecipeListening = true;
            RecipeListening = true;
        }

        protected override void OnUpdate()
        {
            var recipe = CharacterManager.Me.RecipeCenter.Active;

            var showOn = recipe != null && recipe.Record.Learned;
            foreach (var item in _offs)
                item.SetActive(!showOn);

            foreach (var item in _ons)
                item.SetActive(showOn);
        }
    }
}
