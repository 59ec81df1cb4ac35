/*
 * Wraps the one stage that StageManager links to the owner. Upsert writes the incoming record into
 * that stage whatever stage the record describes, or adds a new stage when the owner has none.
 * Stages are never removed here.
 */
using UnityEngine;
using Assets.Script;
using Assets.Script.DataType;
using Assets.Script.Core;
using Assets.Script.Packets;

namespace Assets.Script.Client
{
	public class CharacterStageCenter
	{
		// Fields
		private Character _owner;
		// Constructors
		public CharacterStageCenter(Character owner)
		{
			_owner = owner;
		}
		// Properties
		public Stage Active { get { return StageManager.FindByCharacter(_owner); } }
		// Methods-ManagerRule
		public Stage AddNew(StageDataRecord record)
		{
			return StageManager.AddNew(_owner, record);
		}
		public Stage Upsert(StageDataRecord record)
		{
			Stage result = Active;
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
