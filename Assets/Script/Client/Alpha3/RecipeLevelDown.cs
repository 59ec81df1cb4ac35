/*
 * Button that lowers the active recipe's CurrentLevel by one. OnUpdate enables it only when a
 * recipe is active, its Record.Level is above 1, and CurrentLevel is above 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Button))]
	public class RecipeLevelDown : ListenerObject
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
			CharacterManager.Me.RecipeCenter.Active.CurrentLevel--;
		}

		#endregion

		protected override void OnUpdate()
		{
			Recipe recipe = CharacterManager.Me.RecipeCenter.Active;

			// With this condition, a click from CurrentLevel 2 reaches 1, and then the button
			// disables itself.
			bool interactable = (recipe != null) && (recipe.Record.Level > 1) && (recipe.CurrentLevel > 1);

			GetComponent<Button>().interactable = interactable;
		}
	}
}
