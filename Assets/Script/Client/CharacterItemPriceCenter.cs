/*
 * Looks up one character's item prices in ItemPriceManager, keyed by item key plus level. An item
 * resolves by its own key and level. A recipe resolves by its result item key and the recipe's
 * level. Upsert replaces the record of a matching price or adds a new one, and nothing is removed
 * here.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script;
using Assets.Script.Core;
using Assets.Script.Packets;

namespace Assets.Script.Client
{
	public class CharacterItemPriceCenter
	{
		// Fields
		private Character _owner;
		// Constructors
		public CharacterItemPriceCenter(Character owner)
		{
			_owner = owner;
		}
		// Properties
		public IEnumerable<ItemPrice> All { get { return ItemPriceManager.FindAllByCharacter(_owner); } }
		// Methods-ManagerRule
		public ItemPrice AddNew(ItemPriceDataRecord record)
		{
			return ItemPriceManager.AddNew(_owner, record);
		}
		public ItemPrice FindByKeyLevel(string key, int level)
		{
			return All.FirstOrDefault(t => t.Record.Key == key && t.Record.Level == level);
		}
		public ItemPrice FindByItem(Item item)
		{
			return FindByKeyLevel(item.Record.Key, item.Record.Level);
		}
		public ItemPrice FindByRecipe(Recipe recipe)
		{
			return FindByKeyLevel(recipe.Record.ResultItemKey, recipe.Record.Level);
		}
		public ItemPrice Upsert(ItemPriceDataRecord record)
		{
			ItemPrice result = FindByKeyLevel(record.Key, record.Level);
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
