/*
 * Shows the active recipe's experience as "Exp / MaxExp" with thousands separators, for example
 * "1,500 / 4,000". When MaxExp is zero or less, it shows "Max" instead. With no active recipe, the
 * text is unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
	[RequireComponent(typeof(Text))]
	public class RecipeExpUpdater : ListenerObject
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
					GetComponent<Text>().text = string.Format("{0:N0} / {1:N0}", recipe.Record.Exp, recipe.Record.MaxExp);
				}
				else
				{
					GetComponent<Text>().text = "Max";
				}
			}
		}

		#endregion
	}
}
