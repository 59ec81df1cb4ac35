using Assets.Script.Packets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// Registry of all repairs that forwards each repair's change event together with whether its
    /// owner is the local player.
    /// </summary>
    public static class RepairManager
    {
        static List<Repair> _values = new List<Repair>();

        public static event Action<Repair, bool> OnRecordChanged;

        public static Repair AddNew(Character owner, RepairDataRecord record)
        {
            Repair instance = new Repair(owner, record);
            instance.OnRecordChanged += Repair_OnRecordChanged;
            _values.Add(instance);
            Repair_OnRecordChanged(instance);
            return instance;
        }

        public static void Clear()
        {
            _values.Clear();
        }

        public static IEnumerable<Repair> FindAllByCharacter(Character owner)
        {
            return _values.Where(t => t.Owner == owner);
        }

        /// <summary>
        /// Notifies too, so listeners drop the repair.
        /// </summary>
        public static void Remove(Repair value)
        {
            value.OnRecordChanged -= Repair_OnRecordChanged;
            _values.Remove(value);
            Repair_OnRecordChanged(value);
        }

        static void Repair_OnRecordChanged(Repair value)
        {
            OnRecordChanged?.Invoke(value, value.Owner.Mine);
        }
    }
}
