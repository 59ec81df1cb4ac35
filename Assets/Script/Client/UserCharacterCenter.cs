using Assets.Script.Core;
using Assets.Script.Packets;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// Per-user view over CharacterManager; the only way a character gets its owning user.
    /// </summary>
    public class UserCharacterCenter
    {
        User _owner;

        public UserCharacterCenter(User owner)
        {
            _owner = owner;
        }

        public IEnumerable<Character> All => CharacterManager.FindAllByUser(_owner);

        public Character FindByInstanceId(long instanceId)
        {
            return All.FirstOrDefault(t => t.Record.InstanceId == instanceId);
        }

        public Character Upsert(CharacterDataRecord record, IReporter reporter)
        {
            // Looked up in the whole cache, not only this user's characters, so a character first
            // seen owner-less (search, guild list) is updated rather than duplicated.
            Character result = CharacterManager.Find(record.InstanceId);
            if (result != null)
            {
                result.Record = record;
                if (record.Deleted)
                    CharacterManager.Remove(result);
            }
            else if (!record.Deleted)
            {
                result = CharacterManager.AddNew(_owner, record, reporter);
            }
            return result;
        }
    }
}
