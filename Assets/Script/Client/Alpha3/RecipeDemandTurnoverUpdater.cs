/*
 * Writes the active recipe's Record.DemandTurnover as plain text on each OnUpdate. Awake caches
 * the Text and turns on active-recipe, recipe and stage listening. With no active recipe, the text
 * is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Text))]
	public class RecipeDemandTurnoverUpdater : ListenerObject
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
				_text.text = string.Format("{0}", recipe.Record.DemandTurnover);
			}
		}

		#endregion
	}
}
