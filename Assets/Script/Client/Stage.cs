/*
 * Wraps one character's StageDataRecord and adds a local durability lock that is subtracted from
 * the reported durability. Assigning a different Record or setting a lock raises OnRecordChanged,
 * which StageManager relays. The derived properties read the current record on every access.
 */
namespace Assets.Script.Client
{
    using Assets.Script.Packets;
    using System;

    public class Stage
    {
        /// <summary>
        /// Amount subtracted from the record's durability; zero means no lock.
        /// </summary>
        int _durabilityLock;
        Character _owner;
        Assets.Script.Packets.StageDataRecord _record;

        public Stage(Character owner, Assets.Script.Packets.StageDataRecord record)
        {
            _durabilityLock = 0;
            _owner = owner;
            _record = record;
        }

        /// <summary>
        /// Resets the lock without raising OnRecordChanged, so listeners see the restored
        /// durability only on the next record change or lock set.
        /// </summary>
        public void ClearDurabilityLock()
        {
            _durabilityLock = 0;
        }

        /// <summary>
        /// Unlike ClearDurabilityLock, this notifies listeners at once.
        /// </summary>
        public void SetDurabilityLock(int value)
        {
            _durabilityLock = value;
            if (OnRecordChanged == null)
                return;

            OnRecordChanged(this);
        }

        public event Action<Stage> OnRecordChanged;

        public string DefenseQuestPointString
        {
            get
            {
                // MaxPoint of the active defense quest, or 0 when none is active.
                int maxPoint = DefenseQuestMaxPoint;
                // Example: 250 of 1000 points gives 0.25, shown as 25 percent after 250/1,000,
                // with the maximum wrapped in a black rich-text colour tag.
                float fillRate = (float) _record.DefenseQuestPoint / maxPoint;
                return $"{_record.DefenseQuestPoint:N0}/<Color=#000000>{maxPoint:N0}</Color> ({fillRate:P0})";
            }
        }

        public int DefenseQuestMaxPoint
        {
            get
            {
                DefenseQuest active = Owner.DefenseQuestCenter.Active;
                if (active != null)
                    return active.Record.MaxPoint;

                return 0;
            }
        }

        public int Durability
        {
            get
            {
                // Clamped at zero: durability 30 with a lock of 50 reads as 0.
                return Math.Max(_record.Durability - _durabilityLock, 0);
            }
        }

        public float DurabilityProgress
        {
            get
            {
                // Float division of the locked durability, so 40 of 100 gives 0.4; it is not
                // capped at 1 when durability exceeds the maximum.
                return (float)Durability / _record.MaxDurability;
            }
        }

        public bool FullDurability
        {
            get
            {
                // Caps durability at the maximum before taking off the lock, so durability 120,
                // maximum 100 and lock 10 gives 90, which is not full, even though Durability
                // reads 110.
                return Math.Max(Math.Min(_record.Durability, _record.MaxDurability) - _durabilityLock, 0) >= _record.MaxDurability;
            }
        }

        public Character Owner
        {
            get
            {
                return _owner;
            }
        }

        public Assets.Script.Packets.StageDataRecord Record
        {
            get
            {
                return _record;
            }
            set
            {
                // StageDataRecord is a struct whose != compares its properties; the event fires
                // only when the value differs.
                bool changed = value != _record;
                _record = value;
                if (changed)
                {
                    if (OnRecordChanged == null)
                        return;

                    OnRecordChanged(this);
                }
            }
        }
    }
}
