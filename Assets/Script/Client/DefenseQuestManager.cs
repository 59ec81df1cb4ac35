using Assets.Script.Packets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// Registry of all defence quests that forwards each quest's change event together with
    /// whether its owner is the local player.
    /// </summary>
    public static class DefenseQuestManager
    {
        static List<DefenseQuest> _values = new List<DefenseQuest>();

        public static event Action<DefenseQuest, bool> OnRecordChanged;

        public static DefenseQuest AddNew(Character owner, DefenseQuestDataRecord record)
        {
            DefenseQuest instance = new DefenseQuest(owner, record);
            instance.OnRecordChanged += DefenseQuest_OnRecordChanged;
            _values.Add(instance);
            DefenseQuest_OnRecordChanged(instance);
            return instance;
        }

        public static void Clear()
        {
            _values.Clear();
        }

        public static IEnumerable<DefenseQuest> FindAllByCharacter(Character owner)
        {
            return _values.Where(t => t.Owner == owner);
        }

        /// <summary>
        /// Notifies too, so listeners see the quest gone (combat music stops).
        /// </summary>
        public static void Remove(DefenseQuest value)
        {
            value.OnRecordChanged -= DefenseQuest_OnRecordChanged;
            _values.Remove(value);
            DefenseQuest_OnRecordChanged(value);
        }

        static void DefenseQuest_OnRecordChanged(DefenseQuest value)
        {
            OnRecordChanged?.Invoke(value, value.Owner.Mine);
        }
    }
}
