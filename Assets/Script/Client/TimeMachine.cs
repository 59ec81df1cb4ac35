/*
 * Holds a character's TimeMachineDataRecord on the client. Assigning a different Record raises
 * OnRecordChanged, which TimeMachineManager relays. It then calls GameStateHelper.Win whenever the
 * new record meets the win condition. The other properties derive display values from the current
 * record.
 */
using System;

namespace Assets.Script.Client
{
    using Assets.Script.Packets;

    public class TimeMachine
    {
        Character _owner;
        Assets.Script.Packets.TimeMachineDataRecord _record;

        public event Action<TimeMachine> OnRecordChanged;

        public TimeMachine(Character owner, Assets.Script.Packets.TimeMachineDataRecord record)
        {
            _owner = owner;
            _record = record;
        }
        /// <summary>
        /// True at repair grade 1 or below.
        /// </summary>
        public bool MaxRepairGrade => _record.RepairGrade <= 1;

        public Character Owner => _owner;

        public Assets.Script.Packets.TimeMachineDataRecord Record
        {
            get
            {
                return _record;
            }
            set
            {
                // An equal assignment raises nothing and does not check Win.
                bool changed = value != _record;
                _record = value;
                if (changed)
                {
                    if (OnRecordChanged != null)
                        OnRecordChanged(this);
                    // Checked after listeners run, and again on every later change while the
                    // points stay at or above the maximum.
                    if (Win)
                        GameStateHelper.Win();
                }
            }
        }

        /// <summary>
        /// RepairExp over MaxRepairExp, both floats.
        /// </summary>
        public float RepairExpFillRate => _record.RepairExp / _record.MaxRepairExp;

        /// <summary>
        /// Example: 250 of 1000 shows 250/1,000 followed by 25 percent.
        /// </summary>
        public string RepairExpString => string.Format("{0:N0}/{1:N0} ({2:P0})", _record.RepairExp, _record.MaxRepairExp, _record.RepairExp / _record.MaxRepairExp);

        /// <summary>
        /// Reaching the maximum exactly counts as a win.
        /// </summary>
        public bool Win => _record.TimeMachinePoint >= _record.MaxTimeMachinePoint;
    }
}
