/*
 * Holds one guild's record and raises OnRecordChanged when a different record is assigned. The
 * character center reads Record each time it is queried, so its member list always uses the
 * current instance id.
 */
using Assets.Script.Packets;
using System;

namespace Assets.Script.Client
{
    /// <summary>
    /// A guild and, through its character center, its known members.
    /// </summary>
    public class Guild
    {
        GuildCharacterCenter _characterCenter;
        GuildDataRecord _record;

        public Guild(GuildDataRecord record)
        {
            _characterCenter = new GuildCharacterCenter(this);
            _record = record;
        }

        public event Action<Guild> OnRecordChanged;

        public GuildCharacterCenter CharacterCenter => _characterCenter;

        public GuildDataRecord Record
        {
            get
            {
                return _record;
            }
            set
            {
                // Compared before the assignment; assigning an equal record stays silent.
                bool changed = value != _record;
                _record = value;
                if (changed)
                    OnRecordChanged?.Invoke(this);
            }
        }
    }
}
