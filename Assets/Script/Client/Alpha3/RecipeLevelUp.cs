/*
 * Button that raises the active recipe's CurrentLevel by one. It is interactable only when a
 * recipe is active, Record.Level exceeds 1, and CurrentLevel is below Record.Level, so clicks stop
 * at Record.Level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Button))]
	public class RecipeLevelUp : ListenerObject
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
			CharacterManager.Me.RecipeCenter.Active.CurrentLevel++;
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
