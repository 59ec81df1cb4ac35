/*
 * Gives a view of guild requests from GuildRequestManager. All keeps the requests whose owning
 * character has Mine set; it does not filter by the character passed to the constructor. Upsert
 * matches requests by instance id and removes deleted ones. For a live request it also pushes the
 * embedded target character and target guild records into CharacterManager and GuildManager, so
 * those registries stay current.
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
	public class CharacterGuildRequestCenter
	{
		// Fields
		private Character _owner;
		// Constructors
		public CharacterGuildRequestCenter(Character owner)
		{
			_owner = owner;
		}
		// Properties
		public IEnumerable<GuildRequest> All { get { return GuildRequestManager.All.Where(t => t.Owner.Mine); } }
		/// <summary>
		/// An instance id of 0 marks a request with no target character, and those are skipped.
		/// CharacterManager.Find yields null for a target that is not loaded.
		/// </summary>
		public IEnumerable<Character> AllCharacters { get { return All.Where(t=>t.Record.TargetCharacterDataRecord.InstanceId != 0L).Select(t => CharacterManager.Find(t.Record.TargetCharacterDataRecord.InstanceId)); } }
		/// <summary>
		/// Selects requests that need checking (CheckType) but have not been checked yet.
		/// </summary>
		public IEnumerable<GuildRequest> AllUnchekeds { get { return All.Where(t => t.CheckType && !t.Checked); } }
		// Methods-ManagerRule
		public GuildRequest AddNew(GuildRequestDataRecord record)
		{
			return GuildRequestManager.AddNew(_owner, record);
		}
		private GuildRequest FindByInstanceId(long iid)
		{ 
			return All.FirstOrDefault(t => t.Record.InstanceId == iid);
		}
		public bool HasInviteWaitRequest(long characterInstanceId)
		{
			return All.Any(t => t.Record.Request == GuildRequestType.Invite && t.Record.TargetCharacterDataRecord.InstanceId == characterInstanceId);
		}
		public bool HasSignUpRequest(long characterInstanceId)
		{
			return All.Any(t => t.Record.Request == GuildRequestType.SignUp && t.Record.TargetCharacterDataRecord.InstanceId == characterInstanceId);
		}
		/// <summary>
		/// Unlike the two checks above, this one matches on the target guild, not the target
		/// character.
		/// </summary>
		public bool HasSignUpWaitRequest(long guildInstanceId)
		{
			return All.Any(t => t.Record.Request == GuildRequestType.SignUpWait && t.Record.TargetGuildDataRecord.InstanceId == guildInstanceId);
		}
		public GuildRequest Upsert(GuildRequestDataRecord record, IReporter reporter)
		{
			GuildRequest result = FindByInstanceId(record.InstanceId);
			if (result != null)
			{
				result.Record = record;
				if (record.Deleted)
					GuildRequestManager.Remove(result);
			}
			else if(!record.Deleted)
			{
				result = AddNew(record);
			}
			// Embedded target records are upserted only for requests that are not deleted, and
			// each only when its instance id is nonzero.
			if (!record.Deleted)
			{
				if (record.TargetCharacterDataRecord.InstanceId != 0)
					CharacterManager.Upsert(record.TargetCharacterDataRecord, reporter);
				if (record.TargetGuildDataRecord.InstanceId != 0)
					GuildManager.Upsert(record.TargetGuildDataRecord);
			}
			return result;
		}
	}
}
