/*
 * On click, puts the active recipe's key into Command.RecipeLearningKey. Nothing is written when
 * no recipe is active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Button))]
	public class RecipeLearn : MonoBehaviour
	{
		public void OnClick()
		{
		    var recipe = CharacterManager.Me.RecipeCenter.Active;

		    if (recipe != null)
		    {
		        CharacterManager.Me.Command.RecipeLearningKey = recipe.Record.Key;
		    }
		}
	}
}
