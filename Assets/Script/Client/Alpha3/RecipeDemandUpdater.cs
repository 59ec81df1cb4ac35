/*
 * Shows the active recipe's DemandString in the cached Text on each OnUpdate. Awake turns on
 * active-recipe, recipe and stage listening. With no active recipe, the previous text stays.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Text))]
	public class RecipeDemandUpdater : ListenerObject
	{
		#region ## Cached objects ##

		private Text                    _text;

		#endregion

		#region ## Unity event functions ##

		private void Awake()
		{
			ActiveRecipeListening = true;

			RecipeListening = true;

            StageListening = true;

			_text = GetComponent<Text>();
		}

		protected override void OnUpdate()
		{
			Recipe recipe = CharacterManager.Me.RecipeCenter.Active;

			if (recipe != null)
			{
				_text.text = recipe.DemandString;
			}
		}

		#endregion
	}
}
