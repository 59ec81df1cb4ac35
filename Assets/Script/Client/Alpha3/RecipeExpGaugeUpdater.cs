/*
 * Fills this Image with the active recipe's Exp over MaxExp, clamped to 0..1, so 250 of 1000 gives
 * 0.25. When MaxExp is zero or less, the gauge is shown full and no division happens.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Image))]
	public class RecipeExpGaugeUpdater : ListenerObject
	{
		#region ## Unity event functions ##

		private void Awake()
		{
			ActiveRecipeListening = true;

			RecipeListening = true;
		}

		protected override void OnUpdate()
		{
			Recipe recipe = CharacterManager.Me.RecipeCenter.Active;

			if (recipe != null)
			{
				if (recipe.Record.MaxExp > 0.0f)
				{
					GetComponent<Image>().fillAmount = Mathf.Clamp01(recipe.Record.Exp / recipe.Record.MaxExp);
				}
				else
				{
					GetComponent<Image>().fillAmount = 1.0f;
				}
			}
		}

		#endregion
	}
}
