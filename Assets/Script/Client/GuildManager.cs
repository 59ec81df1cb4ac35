using Assets.Script.Packets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// Global cache of every guild seen, plus the latest search result. The change event tells
    /// whether the guild is the local player's.
    /// </summary>
    public static class GuildManager
    {
        static Guild[] _searchResult = new Guild[0];
        static List<Guild> _values = new List<Guild>();

        public static event Action<Guild, bool> OnRecordChanged;

        public static event Action<Guild[]> OnSearchResultUpdated;

        /// <summary>
        /// The last page found only.
        /// </summary>
        public static IEnumerable<Guild> SearchResult => _searchResult;

        public static void Clear()
        {
            _searchResult = new Guild[0];
            _values.Clear();
        }

        public static Guild FindByInstanceId(long instanceId)
        {
            return _values.FirstOrDefault(t => t.Record.InstanceId == instanceId);
        }

        public static void SetSearchResult(GuildDataRecord[] records)
        {
            // Every hit is upserted into the cache first; ToArray runs that before the event.
            _searchResult = records.Select(Upsert).ToArray();
            OnSearchResultUpdated?.Invoke(_searchResult);
        }

        public static Guild Upsert(GuildDataRecord record)
        {
            Guild result = FindByInstanceId(record.InstanceId);
            if (result != null)
            {
                result.Record = record;
            }
            else
            {
                result = new Guild(record);
                result.OnRecordChanged += Guild_OnRecordChanged;
                _values.Add(result);
                // Raised once on add so listeners see the initial state.
                Guild_OnRecordChanged(result);
            }
            return result;
        }

        static void Guild_OnRecordChanged(Guild value)
        {
            Character me = CharacterManager.Me;
            OnRecordChanged?.Invoke(value, me != null && me.Record.GuildInstanceId == value.Record.InstanceId);
        }
    }
}
