/*
 * Button that sets the active recipe's CurrentLevel to its Record.Level. It is interactable only
 * when a recipe is active, Record.Level exceeds 1, and CurrentLevel is still below Record.Level,
 * so there is a higher level to jump to.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Button))]
	public class RecipeLevelLast : ListenerObject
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
			CharacterManager.Me.RecipeCenter.Active.CurrentLevel = CharacterManager.Me.RecipeCenter.Active.Record.Level;
		}

		#endregion

		protected override void OnUpdate()
		{
			Recipe recipe = CharacterManager.Me.RecipeCenter.Active;

			bool interactable = (recipe != null) && (recipe.Record.Level > 1) && (recipe.CurrentLevel < recipe.Record.Level);

			GetComponent<Button>().interactable = interactable;
		}
	}
}
