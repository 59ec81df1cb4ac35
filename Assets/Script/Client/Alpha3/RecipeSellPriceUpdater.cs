/*
 * Shows the active recipe's CurrentPriceString. Item-price listening is on as well, so price
 * changes also reach OnUpdate. The Text is assigned only when the string differs, and with no
 * active recipe it stays unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Text))]
	public class RecipeSellPriceUpdater : ListenerObject
	{
		#region ## Cached objects ##

		private Text _text;

		#endregion

		#region ## Unity event functions ##

		private void Awake()
		{
			ActiveRecipeListening = true;

            ItemPriceListening = true;

            RecipeListening = true;

			_text = GetComponent<Text>();
		}

		protected override void OnUpdate()
		{
			Recipe recipe = CharacterManager.Me.RecipeCenter.Active;

			if (recipe != null)
			{
				string text = recipe.CurrentPriceString;

				if (text != _text.text)
				{
					_text.text = text;
				}
			}
		}

		#endregion
	}
}
