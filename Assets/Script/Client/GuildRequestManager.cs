using Assets.Script.Packets;
using System;
using System.Collections.Generic;

namespace Assets.Script.Client
{
    /// <summary>
    /// Registry of all guild requests that forwards each request's change event together with
    /// whether its owner is the local player.
    /// </summary>
    public static class GuildRequestManager
    {
        static List<GuildRequest> _values = new List<GuildRequest>();

        public static event Action<GuildRequest, bool> OnRecordChanged;

        public static IEnumerable<GuildRequest> All => _values;

        public static GuildRequest AddNew(Character owner, GuildRequestDataRecord record)
        {
            GuildRequest instance = new GuildRequest(owner, record);
            instance.OnRecordChanged += GuildRequest_OnRecordChanged;
            _values.Add(instance);
            GuildRequest_OnRecordChanged(instance);
            return instance;
        }

        public static void Clear()
        {
            _values.Clear();
        }

        /// <summary>
        /// Notifies too, so listeners drop the request.
        /// </summary>
        public static void Remove(GuildRequest value)
        {
            value.OnRecordChanged -= GuildRequest_OnRecordChanged;
            _values.Remove(value);
            GuildRequest_OnRecordChanged(value);
        }

        static void GuildRequest_OnRecordChanged(GuildRequest value)
        {
            OnRecordChanged?.Invoke(value, value.Owner.Mine);
        }
    }
}
