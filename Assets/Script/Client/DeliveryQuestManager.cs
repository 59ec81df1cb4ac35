using Assets.Script.Core;
using Assets.Script.Packets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// Registry of all delivery quests that forwards each quest's change event together with
    /// whether its owner is the local player.
    /// </summary>
    public static class DeliveryQuestManager
    {
        static List<DeliveryQuest> _values = new List<DeliveryQuest>();

        public static event Action<DeliveryQuest, bool> OnRecordChanged;

        public static DeliveryQuest AddNew(Character owner, DeliveryQuestDataRecord record, IReporter reporter)
        {
            DeliveryQuest instance = new DeliveryQuest(owner, record, reporter);
            instance.OnRecordChanged += DeliveryQuest_OnRecordChanged;
            _values.Add(instance);
            DeliveryQuest_OnRecordChanged(instance);
            return instance;
        }

        public static void Clear()
        {
            _values.Clear();
        }

        public static IEnumerable<DeliveryQuest> FindAllByCharacter(Character owner)
        {
            return _values.Where(t => t.Owner == owner);
        }

        /// <summary>
        /// Notifies too, so listeners drop the quest. Start, which the center runs next, takes it
        /// off the schedule.
        /// </summary>
        public static void Remove(DeliveryQuest value)
        {
            value.OnRecordChanged -= DeliveryQuest_OnRecordChanged;
            _values.Remove(value);
            DeliveryQuest_OnRecordChanged(value);
        }

        static void DeliveryQuest_OnRecordChanged(DeliveryQuest value)
        {
            OnRecordChanged?.Invoke(value, value.Owner.Mine);
        }
    }
}
