/*
 * Looks up the active recipe's PartDisplayName in LocaleStringManager.Table and shows the result.
 * The text is cleared when no recipe is active. Only active-recipe listening is turned on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Text))]
	public class RecipePartNameUpdater : ListenerObject
	{
		#region ## Cached objects ##

		private Text _text;

		#endregion

		#region ## Unity event functions ##

        private void Awake()
		{
            ActiveRecipeListening = true;

            _text = GetComponent<Text>();
		}

		protected override void OnUpdate()
		{
            Recipe recipe = CharacterManager.Me.RecipeCenter.Active;

			if (recipe != null)
			{
                _text.text = LocaleStringManager.Table[recipe.Record.PartDisplayName];
			}
			else
			{
                _text.text = string.Empty;
			}
		}

		#endregion
	}
}
