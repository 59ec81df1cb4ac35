/*
 * Button that sets the active recipe's CurrentLevel to 1. It is interactable only when a recipe is
 * active, its Record.Level exceeds 1, and CurrentLevel is above 1, so there is a lower level to
 * jump to.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Button))]
	public class RecipeLevelFirst : ListenerObject
	{
		#region ## Unity event functions ##

		private void Awake()
		{
			ActiveRecipeListening = true;

			RecipeListening = true;
		}

		#endregion

		#region ## UI event handlers ##

		public void OnClick()
		{
			CharacterManager.Me.RecipeCenter.Active.CurrentLevel = 1;
		}

		#endregion

		protected override void OnUpdate()
		{
			Recipe recipe = CharacterManager.Me.RecipeCenter.Active;

			bool interactable = (recipe != null) && (recipe.Record.Level > 1) && (recipe.CurrentLevel > 1);

			GetComponent<Button>().interactable = interactable;
		}
	}
}
