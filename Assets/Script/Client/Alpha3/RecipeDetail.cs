/*
 * When this panel is disabled while GameStateHelper.Ready holds, the active recipe, if any, gets
 * its Active flag cleared.
 */
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
	public class RecipeDetail : MonoBehaviour
	{
		#region ## Unity event functions ##

		private void OnDisable()
		{
			if (GameStateHelper.Ready)
			{
                Recipe recipe = CharacterManager.Me.RecipeCenter.Active;

				if (recipe != null)
				{
                    recipe.Active = false;
				}
			}
		}

		#endregion
	}
}
