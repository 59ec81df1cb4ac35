/*
 * Shows the active recipe's CurrentManufacturingLeadTimeString, with active-recipe and recipe
 * listening turned on. The cached Text is assigned only when the string changes, and with no
 * active recipe it stays as it was.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Text))]
	public class RecipeForgingTimeUpdater : ListenerObject
	{
		#region ## Cached objects ##

		private Text                    _text;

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
                string text = recipe.CurrentManufacturingLeadTimeString;

				if (text != _text.text)
				{
					_text.text = text;
				}
			}
		}

		#endregion
	}
}
