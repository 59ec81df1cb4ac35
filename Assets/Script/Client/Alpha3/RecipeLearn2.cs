/*
 * On click, puts the active recipe's key into Command.RecipeLearningKey2. Nothing is written when
 * no recipe is active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Button))]
	public class RecipeLearn2 : MonoBehaviour
	{
		public void OnClick()
		{
		    var recipe = CharacterManager.Me.RecipeCenter.Active;

		    if (recipe != null)
		    {
		        CharacterManager.Me.Command.RecipeLearningKey2 = recipe.Record.Key;
            }
		}
	}
}
