/*
 * Gives one character's view of delivery quests, rebuilt from DeliveryQuestManager on every
 * access. Upsert matches incoming records by instance id. A record that is deleted or has reached
 * the Reward step removes a known quest and is never added as a new one.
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
	public class CharacterDeliveryQuestCenter
	{
		// Fields
		private Character _owner;
		// Constructors
		public CharacterDeliveryQuestCenter(Character owner)
		{
			_owner = owner;
		}
		// Properties
		public IEnumerable<DeliveryQuest> All { get { return DeliveryQuestManager.FindAllByCharacter(_owner); } }
		/// <summary>
		/// Holds only the quests whose Fulfillable flag is set.
		/// </summary>
		public IEnumerable<DeliveryQuest> AllPresenteds { get { return All.Where(t => t.Fulfillable); } }
		// Methods-ManagerRule
		public DeliveryQuest AddNew(DeliveryQuestDataRecord record, IReporter reporter)
		{
			return DeliveryQuestManager.AddNew(_owner, record, reporter);
		}
		public DeliveryQuest FindByInstanceId(long instanceId)
		{
			return All.FirstOrDefault(t => t.Record.InstanceId == instanceId);
		}
		public DeliveryQuest FindByItemPart(ItemPartType part)
		{
			return All.FirstOrDefault(t => t.Record.ItemPart == part);
		}
		public DeliveryQuest Upsert(DeliveryQuestDataRecord record, IReporter reporter)
		{
			DeliveryQuest result = FindByInstanceId(record.InstanceId);
			if (result != null)
			{
				result.Record = record;
				// The record is assigned first, so a quest that is removed still carries its final
				// step.
				if (record.Deleted || record.Step == QuestStepType.Reward)
					DeliveryQuestManager.Remove(result);
			}
			else if (!record.Deleted && record.Step != QuestStepType.Reward)
			{
				result = AddNew(record, reporter);
			}
			// Start runs on whatever Upsert returns: an updated quest, a new one, or one just
			// removed. A null result, from an unknown record that is deleted or at Reward, skips
			// it.
			if(result != null)
				result.Start();
			return result;
		}
	}
}
