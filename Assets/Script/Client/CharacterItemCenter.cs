/*
 * Gives one character's view of its items in ItemManager: totals and presence checks by role, or
 * by key at a minimum level. It also places locks that reserve quantities across several item
 * stacks. Those locks sit on the items themselves through AddLocker and RemoveLocker and are keyed
 * by an owner object, so the same object has to be passed to add and to remove. Slot reservations
 * are separate: they live in this class's own list. Upsert matches items by key and level, not by
 * instance id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script;
using Assets.Script.DataType;
using Assets.Script.Core;
using Assets.Script.Packets;

namespace Assets.Script.Client
{
	public class CharacterItemCenter
	{
		// Fields
		private List<ItemLocker> _lockers;
		private Character _owner;
		// Constructors
		public CharacterItemCenter(Character owner)
		{
			_lockers = new List<ItemLocker>();
			_owner = owner;
		}
		// Properties
		public IEnumerable<Item> All { get { return ItemManager.FindAllByCharacter(_owner); } }
		public IEnumerable<Item> AllProducts { get { return All.Where(t => t.Product); } }
		public IEnumerable<Item> AllResources { get { return All.Where(t => t.Resource); } }
		// Methods
		public void AddGoldLocker(object owner, long quantity)
		{
			AddLockerByRole(ItemRoleType.Gold, owner, quantity);
		}
		public void AddLockerByKey(string key, object owner, long quantity)
		{
			// Stacks of the key at every level are locked from the lowest level up.
			Item[] items = FindByKeyOverLevel(key, 0).OrderBy(t=>t.Record.Level).ToArray();
			foreach (Item i in items)
			{
				// Example: locking 7 with a level 1 stack of 3 and a level 2 stack of 10 locks 3,
				// then 4.
				long lockQuantity = System.Math.Min(quantity, i.Quantity);
				i.AddLocker(owner, lockQuantity);
				quantity -= lockQuantity;
				// The loop stops once the request is covered. If the stacks run out first, the
				// remainder simply stays unlocked.
				if (quantity <= 0)
					break;
			}
		}
		public void AddLockerByRole(ItemRoleType role, object owner,long quantity)
		{
			// Unlike AddLockerByKey, stacks are taken in the order the manager returns them.
			IEnumerable<Item> items = FindAllByRole(role);
			foreach (Item i in items)
			{
				long lockQuantity = System.Math.Min(quantity, i.Quantity);
				i.AddLocker(owner, lockQuantity);
				quantity -= lockQuantity;
				if (quantity <= 0)
					break;
			}
		}
		public Item AddNew(ItemDataRecord record)
		{
			return ItemManager.AddNew(_owner, record);
		}
		public void AddRPointLocker(object owner,long quantity)
		{
			AddLockerByRole(ItemRoleType.ResearchPoint, owner, quantity);
		}
		public void AddSlotReservation(object owner, long quantity)
		{
			// Removing any earlier reservation first means repeated calls replace it rather than
			// add to it.
			RemoveSlotReservation(owner);
			ItemLocker locker = new ItemLocker(owner,quantity);
			_lockers.Add(locker);
		}
		public IEnumerable<Item> FindAllByRole(ItemRoleType role)
		{
			return All.Where(t => t.Record.Roles.Contains(role));
		}
		public Item FindByKeyLevel(string key, int level)
		{
			return All.FirstOrDefault(t => t.Record.Key == key && t.Record.Level == level);
		}
		public IEnumerable<Item> FindByKeyOverLevel(string key, int level)
		{
			return All.Where(t => t.Record.Key == key && t.Record.Level >= level);
		}
		private ItemLocker FindLocker(object owner)
		{
			return _lockers.FirstOrDefault(t => t.Owner == owner);
		}
		public long GetTotalCash()
		{
			return FindAllByRole(ItemRoleType.Cash).Sum(t=>t.Quantity);
		}
		public long GetTotalGold()
		{
			return FindAllByRole(ItemRoleType.Gold).Sum(t => t.Quantity);
		}
		/// <summary>
		/// Counts the given level and every higher level of the key.
		/// </summary>
		public long GetTotalCount(string key, int level)
		{
			return FindByKeyOverLevel(key, level).Sum(t => t.Quantity);
		}
		public long GetTotalRPoint()
		{
			return FindAllByRole(ItemRoleType.ResearchPoint).Sum(t => t.Quantity);
		}
		public bool Has(ItemRoleType role, long quantity)
		{
			IEnumerable<Item> items = FindAllByRole(role);
			// A request for 0 or less is always met, even with no items, because an empty sum is
			// 0.
			return items.Sum(t => t.Quantity) >= quantity;
		}
		public bool Has(BuyingPriceData data)
		{
			return Has(data.ItemRole, data.Quantity);
		}
		public bool Has(string key, int level, long quantity)
		{
			// Higher-level stacks count toward the requirement. Example: 2 at level 1 plus 3 at
			// level 2 satisfy Has(key, 1, 5), but only the 3 count for Has(key, 2, 5).
			IEnumerable<Item> items = FindByKeyOverLevel(key, level);
			return items.Sum(t => t.Quantity) >= quantity;
		}
		public bool HasCash(long quantity)
		{
			return Has(ItemRoleType.Cash, quantity);
		}
		public bool HasGold(long quantity)
		{
			return Has(ItemRoleType.Gold, quantity);
		}
		public bool HasRPoint(long quantity)
		{
			return Has(ItemRoleType.ResearchPoint, quantity);
		}
		public void RemoveGoldLocker(object owner)
		{
			RemoveLockerByRole(ItemRoleType.Gold, owner);
		}
		public void RemoveLockerByKey(string key, object owner)
		{
			// Level 0 mirrors AddLockerByKey, so every stack that call could have locked is
			// released.
			var items = FindByKeyOverLevel(key,0);
			foreach (Item i in items)
			{
				i.RemoveLocker(owner);
			}
		}
		public void RemoveLockerByRole(ItemRoleType role, object owner)
		{
			var items = FindAllByRole(role);
			foreach(Item i in items)
			{
				i.RemoveLocker(owner);
			}
		}
		public void RemoveRPointLocker(object owner)
		{
			RemoveLockerByRole(ItemRoleType.ResearchPoint, owner);
		}
		public void RemoveSlotReservation(object owner)
		{
			var locker = FindLocker(owner);
			if (locker != null)
			{
				_lockers.Remove(locker);
			}
		}
		public Item Upsert(ItemDataRecord record)
		{
			// prev stays 0 for a new item, so a newly added stack with a nonzero quantity also
			// plays the stack sound.
			long prev = 0;
			Item result = FindByKeyLevel(record.Key, record.Level);
			if (result != null)
			{
				prev = result.Quantity;
				result.Record = record;
			}
			else
			{
				result = AddNew(record);
			}
			// The sound plays only when the quantity changes. For example, 5 going to 8 plays it,
			// while a record that keeps 5 does not.
			if (prev != result.Quantity)
				result.PlayStackSound();
			return result;
		}
	}
}
