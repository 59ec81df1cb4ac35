/*
 * Gives one character's view of recipes from RecipeManager. One recipe is marked active, and the
 * last one chosen is remembered separately. ChangeActiveRecipe clears the current active flag
 * before setting the new one, so at most one recipe is active as long as every change goes through
 * it. Upsert ignores records that are not open and matches the rest by key.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script;
using Assets.Script.Core;
using Assets.Script.Packets;
using Assets.Script.DataType;

namespace Assets.Script.Client
{
	public class CharacterRecipeCenter
	{
		// Fields
		private Recipe _lastActive;
		private Character _owner;
		// Constructors
		public CharacterRecipeCenter(Character owner)
		{
			_owner = owner;
		}

		// Properties
		public Recipe Active { get { return All.FirstOrDefault(t => t.Active); } }
		public IEnumerable<Recipe> All { get { return RecipeManager.All.Where(t => t.Owner == _owner); } }
		public IEnumerable<Recipe> AllLearned { get { return All.Where(t => t.Record.Learned); } }
		public IEnumerable<Recipe> AllUnlearned { get { return All.Where(t => !t.Record.Learned); } }
		public bool HasUnlearned { get { return All.Any(t => !t.Record.Learned); } }
		/// <summary>
		/// LastActive stays set after its recipe loses the active flag, until ClearLastRecipe is
		/// called.
		/// </summary>
		public Recipe LastActive { get { return _lastActive; } }
		// Methods-ManagerRule
		public Recipe AddNew(RecipeDataRecord record)
		{
			return RecipeManager.AddNew(_owner, record);
		}
		public void ChangeActiveRecipe(Recipe recipe)
		{
			Recipe active = Active;
			if (active != null)
			{
				active.Active = false;
			}
			// recipe must be non-null; by this point the previous active recipe has already been
			// cleared.
			_lastActive = recipe;
			recipe.Active = true;
		}
		public void ClearLastRecipe()
		{
			_lastActive = null;
		}

		public Recipe FindByKey(string key)
		{
			return All.FirstOrDefault(t => t.Record.Key == key);
		}
		public Recipe Upsert(RecipeDataRecord record)
		{
			// A closed record returns null without touching an existing recipe, so a recipe added
			// earlier keeps its old record.
			if (!record.Open)
				return null;
			Recipe result = FindByKey(record.Key);
			if (result != null)
			{
				result.Record = record;
			}
			else
			{
				result = AddNew(record);
			}
			return result;
		}
	}
}
