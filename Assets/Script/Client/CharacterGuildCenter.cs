/*
 * Finds the owner's guild from the guild instance id on the character record and tells whether the
 * owner is that guild's master.
 */
using UnityEngine;
using Assets.Script;
using Assets.Script.Core;
using Assets.Script.DataType;
using Assets.Script.Packets;

namespace Assets.Script.Client
{
	public class CharacterGuildCenter
	{
		// Fields
		private Character _owner;
		// Constructors
		public CharacterGuildCenter(Character owner)
		{
			_owner = owner;
		}
		// Properties
		public Guild Active { get { return GuildManager.FindByInstanceId(_owner.Record.GuildInstanceId); } }
		/// <summary>
		/// This is false when no guild is found, so a character with no guild is never master.
		/// </summary>
		public bool Master { get { return Active != null && Active.Record.MasterCharacterInstanceId == _owner.Record.InstanceId; } }
	}
}
