/*
 * Keeps one account's record and its character center. Assigning a record that differs raises
 * OnRecordChanged, which UserManager.Upsert subscribes to and passes on together with whether the
 * account is the local one.
 */
using Assets.Script.Packets;
using System;

namespace Assets.Script.Client
{
    /// <summary>
    /// An account and, through its character center, the characters it owns.
    /// </summary>
    public class User
    {
        UserCharacterCenter _characterCenter;
        UserDataRecord _record;

        public User(UserDataRecord record)
        {
            _characterCenter = new UserCharacterCenter(this);
            _record = record;
        }

        public event Action<User> OnRecordChanged;

        public UserCharacterCenter CharacterCenter => _characterCenter;

        public UserDataRecord Record
        {
            get
            {
                return _record;
            }
            set
            {
                bool changed = value != _record;
                // The new record is stored even when it is equal. Only raising the event depends
                // on the comparison.
                _record = value;
                if (changed)
                    OnRecordChanged?.Invoke(this);
            }
        }
    }
}
