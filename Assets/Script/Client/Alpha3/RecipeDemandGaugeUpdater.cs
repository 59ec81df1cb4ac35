/*
 * Sets this Image's fillAmount to the active recipe's DemandFillRate on each OnUpdate. Awake turns
 * on active-recipe, recipe and stage listening. With no active recipe, the fill is left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Image))]
	public class RecipeDemandGaugeUpdater : ListenerObject
	{
		#region ## Unity event functions ##

		private void Awake()
		{
			ActiveRecipeListening = true;

            RecipeListening = true;

			StageListening = true;
		}

		protected override void OnUpdate()
		{
			Recipe recipe = CharacterManager.Me.RecipeCenter.Active;

			if (recipe != null)
			{
			    GetComponent<Image>().fillAmount = recipe.DemandFillRate;
			}
		}

		#endregion
	}
}
