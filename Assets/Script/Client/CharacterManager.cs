/*
 * Static registry of every Character the client knows, plus the latest search result list.
 * Characters enter through AddNew or Upsert, which subscribe to each character's record change and
 * forward it as OnRecordChanged together with its Mine flag. Upsert updates a known character by
 * instance id, removes it when the record is deleted, and otherwise creates it with no owning
 * User. The state is shared process-wide until Clear.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script;
using Assets.Script.Core;
using Assets.Script.Packets;

namespace Assets.Script.Client
{
	public static class CharacterManager
	{
		// Events
		public static event Action<Character, bool> OnRecordChanged;
		public static event Action<Character[]> OnSearchResultUpdated;
		// Fields-Collection-Search
		private static Character[] _searchResult = new Character[0];
		private static List<Character> _values = new List<Character>();
		// Properties-CRUD
		public static IEnumerable<Character> All { get { return _values; } }
		// Properties-ManagerRule
		public static Character Me { get { return Find(MyId); } }
		/// <summary>
		/// MyId is set from outside; Me stays null until a character with that id is registered.
		/// </summary>
		public static long MyId
		{
			get;
			set;
		}
		// Properties-Collection-Search
		public static IEnumerable<Character> SearchResult { get { return _searchResult; } }
		// Method-CRUD
		public static Character AddNew(User owner, CharacterDataRecord record, IReporter reporter)
		{
			Character result = new Character(owner, record, reporter);
			// Subscribing makes later record changes reach OnRecordChanged. The direct call after
			// the add raises the event once for the new character.
			result.OnRecordChanged += Character_OnRecordChanged;
			_values.Add(result);
			Character_OnRecordChanged(result);
			return result;
		}
		private static void Character_OnRecordChanged(Character value)
		{
			// With no subscribers the change is simply dropped.
			if (OnRecordChanged == null)
				return;
			OnRecordChanged(value, value.Mine);
		}
		public static void Clear()
		{
			// Clear empties both lists but does not unsubscribe the character handlers or reset
			// MyId.
			_searchResult = new Character[0];
			_values.Clear();
		}
		public static Character Find(long instanceId)
		{
			return _values.FirstOrDefault(t => t.Record.InstanceId == instanceId);
		}
		public static IEnumerable<Character> FindAllByGuildIid(long iid)
		{
			return _values.Where(t => t.Record.GuildInstanceId == iid);
		}
		public static IEnumerable<Character> FindAllByUser(User owner)
		{
			return _values.Where(t => t.Owner == owner);
		}
		public static void Remove(Character character)
		{
			_values.Remove(character);
		}
		// Methods-ManagerRule
		public static void SetSearchResult(CharacterDataRecord[] records, IReporter reporter)
		{
			// Each record goes through Upsert, so searched characters also join the main registry.
			// A deleted record yields either null or the character just removed.
			_searchResult = records.Select(t => Upsert(t,reporter)).ToArray();
			if (OnSearchResultUpdated == null)
				return;
			OnSearchResultUpdated(_searchResult);
		}
		public static Character Upsert(CharacterDataRecord record, IReporter reporter)
		{
			Character result = Find(record.InstanceId);
			if (result != null)
			{
				result.Record = record;
				// Removal leaves the character's event subscription in place.
				if(record.Deleted)
				{
					Remove(result);
				}
			}
			else if(!record.Deleted)
			{
				result = AddNew(null, record, reporter);
			}
			return result;
		}
	}
}
