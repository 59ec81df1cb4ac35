/*
 * Stores one character's recipe level data from RecipeLevelManager, matched by key plus level. A
 * recipe resolves to its entry through its own key and level. Upsert replaces the record of the
 * matching entry or adds a new one, and never removes.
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
	public class CharacterRecipeLevelCenter
	{
		// Fields
		private Character _owner;
		// Constructors
		public CharacterRecipeLevelCenter(Character owner)
		{
			_owner = owner;
		}
		// Properties
		public IEnumerable<RecipeLevel> All { get { return RecipeLevelManager.FindAllByCharacter(_owner); } }
		// Methods-ManagerRule
		public RecipeLevel AddNew(RecipeLevelDataRecord record)
		{
			return RecipeLevelManager.AddNew(_owner, record);
		}
		public RecipeLevel FindByKeyLevel(string key, int level)
		{
			return All.FirstOrDefault(t => t.Record.Key == key && t.Record.Level == level);
		}
		/// <summary>
		/// Returns null when no entry exists for that key and level pair.
		/// </summary>
		public RecipeLevel FindByRecipe(Recipe recipe)
		{
			return FindByKeyLevel(recipe.Record.Key, recipe.Record.Level);
		}
		public RecipeLevel Upsert(RecipeLevelDataRecord record)
		{
			RecipeLevel result = FindByKeyLevel(record.Key, record.Level);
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
