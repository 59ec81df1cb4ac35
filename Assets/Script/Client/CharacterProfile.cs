/*
 * Reads and writes per-character explain flags through Configuration, keyed by the owner's
 * instance id. When Tutorial is off, GetExplainFlag always reports true and SetExplainFlag does
 * nothing.
 */
using UnityEngine;
using Assets.Script;
using Assets.Script.Core;
using Assets.Script.Packets;

namespace Assets.Script.Client
{
	public class CharacterProfile
	{
		// Fields
		private readonly Character _owner;
		// Constructors
		public CharacterProfile(Character owner)
		{
			_owner = owner;
		}
		// Methods
		public bool GetExplainFlag(string key)
		{
			if (Configuration.Tutorial)
				return Configuration.GetExplainFlag(_owner.Record.InstanceId, key);
			return true;
		}
		public void SetExplainFlag(string key, bool value)
		{
			if(Configuration.Tutorial)
				Configuration.SetExplainFlag(_owner.Record.InstanceId, key, value);
		}
	}
}
