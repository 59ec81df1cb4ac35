/*
 * Gives one character's list of repairs from RepairManager, matched by instance id. Only repairs
 * in the Move step are kept. Upsert removes a known repair once its record is deleted or leaves
 * Move, and adds a new one only for a live record at Move.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script;
using Assets.Script.DataType;
using Assets.Script.Core;
using Assets.Script.Packets;

namespace Assets.Script.Client
{
	public class CharacterRepairCenter
	{
		// Fields
		private Character _owner;
		// Constructors
		public CharacterRepairCenter(Character owner)
		{
			_owner = owner;
		}
		// Properties
		public IEnumerable<Repair> All { get { return RepairManager.FindAllByCharacter(_owner); } }
		// Methods-ManagerRule
		public Repair AddNew(RepairDataRecord record)
		{
			return RepairManager.AddNew(_owner, record);
		}
		public Repair FindByInstanceId(long instanceId)
		{
			return All.FirstOrDefault(t => t.Record.InstanceId == instanceId);
		}
		public Repair Upsert(RepairDataRecord record)
		{
			Repair result = FindByInstanceId(record.InstanceId);
			if (result != null)
			{
				result.Record = record;
				// The record is assigned before removal, so the caller sees the final step.
				if (record.Deleted || record.Step != QuestStepType.Move)
					RepairManager.Remove(result);
			}
			else if (!record.Deleted && record.Step == QuestStepType.Move)
			{
				result = AddNew(record);
			}
			return result;
		}
	}
}
