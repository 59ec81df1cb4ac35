using Assets.Script.Packets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// The signed-in account, found by the session id the server gave it.
    /// </summary>
    public static class UserManager
    {
        static List<User> _values = new List<User>();

        public static event Action<User, bool> OnRecordChanged;

        public static User Me => _values.FirstOrDefault(t => t.Record.SessionId == MyId);

        /// <summary>
        /// Set before Upsert, so the new user is recognised as the local one.
        /// </summary>
        public static string MyId { get; set; }

        public static void Clear()
        {
            _values.Clear();
        }

        public static User Upsert(UserDataRecord record)
        {
            User result = _values.FirstOrDefault(t => t.Record.SessionId == record.SessionId);
            if (result != null)
            {
                result.Record = record;
            }
            else
            {
                result = new User(record);
                result.OnRecordChanged += User_OnRecordChanged;
                _values.Add(result);
                // Raised once on add so listeners see the initial state.
                User_OnRecordChanged(result);
            }
            return result;
        }

        static void User_OnRecordChanged(User value)
        {
            OnRecordChanged?.Invoke(value, value.Record.SessionId == MyId);
        }
    }
}
