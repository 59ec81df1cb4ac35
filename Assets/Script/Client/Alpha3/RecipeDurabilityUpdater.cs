/*
 * Shows the active recipe's CurrentDurabilityString, with active-recipe, recipe and stage
 * listening turned on. The Text is assigned only when the string differs from the one shown, and
 * with no active recipe it is left alone.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Text))]
	public class RecipeDurabilityUpdater : ListenerObject
	{
		#region ## Cached objects ##

		private Text _text;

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
                string text = recipe.CurrentDurabilityString;

				if (text != _text.text)
				{
					_text.text = text;
				}
			}
		}

		#endregion
	}
}
