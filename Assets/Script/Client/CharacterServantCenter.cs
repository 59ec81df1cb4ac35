/*
 * Gives one character's view of servants from ServantManager, each placed by role, object key and
 * slot number. Upsert matches by instance id, removes a servant whose record is deleted, and
 * creates one only for a live record. It then calls Start on whatever it returns.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script;
using Assets.Script.Core;
using Assets.Script.DataType;
using Assets.Script.Packets;

namespace Assets.Script.Client
{
	public class CharacterServantCenter
	{
		// Fields
		private Character _owner;
		// Constructors
		public CharacterServantCenter(Character owner)
		{
			_owner = owner;
		}
		// Properties
		public IEnumerable<Servant> All { get { return ServantManager.FindAllByCharacter(_owner); } }
		/// <summary>
		/// OpenSlotCount always returns 0.
		/// </summary>
		public int OpenSlotCount { get { return 0; } }
		// Methods-ManagerRule
		public Servant AddNew(ServantDataRecord record, IReporter reporter)
		{
			return ServantManager.AddNew(_owner, record,reporter);
		}
		/// <summary>
		/// Returns every servant in that role and object key whatever its slot; FindByRole narrows
		/// the search to a single slot.
		/// </summary>
		public Servant[] FindAllHiredByRole(ServantRoleType role, string objectKey)
		{
			return All.
				Where(t => t.Record.Role == role && t.Record.ObjectKey == objectKey).
				ToArray();
		}
		public Servant FindByInstanceId(long instanceId)
		{
			return All.FirstOrDefault(t => t.Record.InstanceId == instanceId);
		}
		public Servant FindByRole(ServantRoleType role, string objectKey, int slotNumber)
		{
			return All.FirstOrDefault(t => t.Record.Role == role && t.Record.ObjectKey == objectKey &&
				t.Record.SlotNumber == slotNumber);
		}
		public Servant Upsert(ServantDataRecord record, IReporter reporter)
		{
			Servant result = FindByInstanceId(record.InstanceId);
			if (result != null)
			{
				result.Record = record;
				if (record.Deleted)
					ServantManager.Remove(result);
			}
			else if (!record.Deleted)
			{
				result = AddNew(record, reporter);
			}
			// Start runs after an update, a creation or a removal; a null result skips it.
			if (result != null)
				result.Start();
			return result;
		}
	}
}
