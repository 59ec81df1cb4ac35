/*
 * Shows the active recipe's CurrentFullName and clears the text when no recipe is active. Awake
 * caches the Text and turns on active-recipe and recipe listening.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Text))]
	public class RecipeNameUpdater : ListenerObject
	{
		#region ## Cached objects ##

		private Text _text;

		#endregion

		#region ## Unity event functions ##

		private void Awake()
		{
			ActiveRecipeListening = true;

            RecipeListening = true;

			_text = GetComponent<Text>();
		}

		protected override void OnUpdate()
		{
			Recipe recipe = CharacterManager.Me.RecipeCenter.Active;

			if (recipe != null)
			{
			    _text.text = recipe.CurrentFullName;
			}
			else
			{
				_text.text = string.Empty;
			}
		}

		#endregion
	}
}
