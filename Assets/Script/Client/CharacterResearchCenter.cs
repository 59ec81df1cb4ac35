/*
 * Wraps the single research that ResearchManager holds for the owner. Upsert always writes the
 * incoming record into that research, or creates it when there is none. The record's identity is
 * not checked and nothing is removed.
 */
using UnityEngine;
using Assets.Script;
using Assets.Script.DataType;
using Assets.Script.Core;
using Assets.Script.Packets;

namespace Assets.Script.Client
{
	public class CharacterResearchCenter
	{
		// Fields
		private Character _owner;
		// Constructors
		public CharacterResearchCenter(Character owner)
		{
			_owner = owner;
		}
		// Properties
		public Research Active { get { return ResearchManager.FindByCharacter(_owner); } }
		// Methods-ManagerRule
		public Research AddNew(ResearchDataRecord record)
		{
			return ResearchManager.AddNew(_owner, record);
		}
		public Research Upsert(ResearchDataRecord record)
		{
			Research result = Active;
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
