using Assets.Script.Packets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// Registry of research states, one per character, that forwards change events together with
    /// whether the owner is the local player.
    /// </summary>
    public static class ResearchManager
    {
        static List<Research> _values = new List<Research>();

        public static event Action<Research, bool> OnRecordChanged;

        public static Research AddNew(Character owner, ResearchDataRecord record)
        {
            Research instance = new Research(owner, record);
            instance.OnRecordChanged += Research_OnRecordChanged;
            _values.Add(instance);
            Research_OnRecordChanged(instance);
            return instance;
        }

        public static Research FindByCharacter(Character owner)
        {
            return _values.FirstOrDefault(t => t.Owner == owner);
        }

        static void Research_OnRecordChanged(Research value)
        {
            OnRecordChanged?.Invoke(value, value.Owner.Mine);
        }
    }
}
