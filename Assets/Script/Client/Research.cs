using Assets.Script.DataType;
using Assets.Script.Packets;
using System;

namespace Assets.Script.Client
{
    /// <summary>
    /// A character's research: which research ids are open and at what level, and the levels of
    /// the R-point employee slots.
    /// </summary>
    public class Research
    {
        Character _owner;
        ResearchDataRecord _record;

        public Research(Character owner, ResearchDataRecord record)
        {
            _owner = owner;
            _record = record;
        }

        public event Action<Research> OnRecordChanged;

        /// <summary>
        /// 0 when the id is not open.
        /// </summary>
        public int GetLevel(ResearchIdType id)
        {
            int index = Array.IndexOf(_record.Ids, id);
            return index >= 0 ? _record.Levels[index] : 0;
        }

        /// <summary>
        /// 0 when the slot is not open.
        /// </summary>
        public int GetRPointLevel(int slotIndex)
        {
            return slotIndex >= 0 && slotIndex < _record.RPointSlotLevels.Length ? _record.RPointSlotLevels[slotIndex] : 0;
        }

        /// <summary>
        /// The slot before the first (-1) counts as open.
        /// </summary>
        public bool IsRPointUnlock(int slotIndex)
        {
            return slotIndex < 0 || GetRPointLevel(slotIndex) > 0;
        }

        /// <summary>
        /// 無し ("none") stands for no requirement and is always open.
        /// </summary>
        public bool IsUnlock(ResearchIdType id)
        {
            return id == ResearchIdType.無し || Array.IndexOf(_record.Ids, id) >= 0;
        }

        public Character Owner => _owner;

        public ResearchDataRecord Record
        {
            get
            {
                return _record;
            }
            set
            {
                bool changed = value != _record;
                _record = value;
                if (changed)
                    OnRecordChanged?.Invoke(this);
            }
        }
    }
}
