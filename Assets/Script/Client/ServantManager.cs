using Assets.Script.Core;
using Assets.Script.DataType;
using Assets.Script.Packets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// Registry of all hired servants that forwards each servant's change event together with
    /// whether its owner is the local player; also finds the hire templates of the game data.
    /// </summary>
    public static class ServantManager
    {
        static List<Servant> _values = new List<Servant>();

        public static event Action<Servant, bool> OnRecordChanged;

        public static Servant AddNew(Character owner, ServantDataRecord record, IReporter reporter)
        {
            Servant instance = new Servant(owner, record, reporter);
            instance.OnRecordChanged += Servant_OnRecordChanged;
            _values.Add(instance);
            Servant_OnRecordChanged(instance);
            return instance;
        }

        public static void Clear()
        {
            _values.Clear();
        }

        public static IEnumerable<Servant> FindAllByCharacter(Character owner)
        {
            return _values.Where(t => t.Owner == owner);
        }

        public static ServantCandidateDataRecord FindCandidate(ServantRoleType role, int level)
        {
            return GameDataManager.Record.ServantCandidateDataRecords.FirstOrDefault(t => t.Role == role && t.Level == level);
        }

        /// <summary>
        /// Notifies too, so listeners drop the servant.
        /// </summary>
        public static void Remove(Servant value)
        {
            value.OnRecordChanged -= Servant_OnRecordChanged;
            _values.Remove(value);
            Servant_OnRecordChanged(value);
        }

        static void Servant_OnRecordChanged(Servant value)
        {
            OnRecordChanged?.Invoke(value, value.Owner.Mine);
        }
    }
}
