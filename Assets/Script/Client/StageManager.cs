/*
 * Keeps a static list of every Stage and turns each stage's OnRecordChanged into one static event
 * that also carries the owner's Mine flag. AddNew registers a stage and announces it at once.
 * FindByCharacter returns the first match for an owner or null, and Clear empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    using Assets.Script.Packets;

    public static class StageManager
    {
        public static Stage AddNew(Character owner, StageDataRecord record)
        {
            Stage instance = new Stage(owner, record);
            instance.OnRecordChanged += Stage_OnRecordChanged;
            _values.Add(instance);
            // Fires immediately so listeners get the initial record without waiting for a change.
            Stage_OnRecordChanged(instance);
            return instance;
        }

        public static void Clear()
        {
            _values.Clear();
        }

        public static Stage FindByCharacter(Character owner)
        {
            return _values.FirstOrDefault(t => t.Owner == owner);
        }

        static void Stage_OnRecordChanged(Stage value)
        {
            if (OnRecordChanged == null)
                return;

            OnRecordChanged(value, value.Owner.Mine);
        }

        public static event Action<Stage, bool> OnRecordChanged;

        public static IEnumerable<Stage> All => _values;

        static List<Stage> _values = new List<Stage>();
    }
}
