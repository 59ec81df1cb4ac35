/*
 * Keeps one character's defense quests in step with the records that arrive for it, using
 * DefenseQuestManager as the store. Every property and lookup asks the manager again, so nothing
 * is cached here. Upsert updates a quest it already knows, drops it once its record is complete,
 * and creates a new quest only for an incomplete record.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script;
using Assets.Script.Core;
using Assets.Script.Packets;

namespace Assets.Script.Client
{
	public class CharacterDefenseQuestCenter
	{
		// Fields
		private Character _owner;
		// Constructors
		public CharacterDefenseQuestCenter(Character owner)
		{
			_owner = owner;
		}
		
		// Propeties
		public DefenseQuest Active { get { return DefenseQuestManager.FindAllByCharacter(_owner).FirstOrDefault(); } }
		private IEnumerable<DefenseQuest> All { get { return DefenseQuestManager.FindAllByCharacter(_owner); } }
		/// <summary>
		/// Playing is false whenever the owner has no quest.
		/// </summary>
		public bool Playing { get { return Active != null && Active.Playing; } }
		// Methods
		public DefenseQuest AddNew(DefenseQuestDataRecord record)
		{
			return DefenseQuestManager.AddNew(_owner, record);
		}
		public DefenseQuest FindByInstanceId(long instanceId)
		{
			return All.FirstOrDefault(t => t.Record.InstanceId == instanceId);
		}
		public DefenseQuest Upsert(DefenseQuestDataRecord record)
		{
			DefenseQuest result = FindByInstanceId(record.InstanceId);
			if (result != null)
			{
				// The record is assigned before removal, so the returned quest shows its complete
				// state even after it leaves the manager.
				result.Record = record;
				if (record.Complete)
					DefenseQuestManager.Remove(result);
			}
			else if (!record.Complete)
			{
				result = AddNew(record);
			}
			return result;
		}
	}
}
