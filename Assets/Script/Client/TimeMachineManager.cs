/*
 * Static registry of TimeMachine objects that relays each one's OnRecordChanged as a single static
 * event carrying the owner's Mine flag. AddNew creates, subscribes, stores and immediately
 * announces the new instance. FindByCharacter returns the first match for an owner or null, and
 * Clear empties the list.
 */
namespace Assets.Script.Client
{
    using Assets.Script.Packets;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class TimeMachineManager
    {
        public static TimeMachine AddNew(Character owner, Assets.Script.Packets.TimeMachineDataRecord record)
        {
            TimeMachine instance = new TimeMachine(owner, record);
            instance.OnRecordChanged += TimeMachine_OnRecordChanged;
            _values.Add(instance);
            // Announced at once, so listeners react to the starting record; the win check runs
            // only in the Record setter, not here.
            TimeMachine_OnRecordChanged(instance);
            return instance;
        }

        public static void Clear()
        {
            _values.Clear();
        }

        public static TimeMachine FindByCharacter(Character owner)
        {
            return _values.FirstOrDefault(t => t.Owner == owner);
        }

        static void TimeMachine_OnRecordChanged(TimeMachine value)
        {
            if (OnRecordChanged == null)
            {
                return;
            }

            OnRecordChanged(value, value.Owner.Mine);
        }

        public static event Action<TimeMachine, bool> OnRecordChanged;

        public static IEnumerable<TimeMachine> All => _values;

        static List<TimeMachine> _values = new List<TimeMachine>();
    }
}
