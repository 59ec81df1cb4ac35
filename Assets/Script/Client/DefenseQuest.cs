using Assets.Script.Packets;
using System;

namespace Assets.Script.Client
{
    /// <summary>
    /// A defence quest: a fight of DurationSeconds ending at DoneTime, in which the stage loses
    /// TotalDamage durability evenly.
    /// </summary>
    public class DefenseQuest
    {
        Character _owner;
        DefenseQuestDataRecord _record;
        /// <summary>
        /// True while the done request is out; ReceiveReply clears it.
        /// </summary>
        bool _waiting;

        public DefenseQuest(Character owner, DefenseQuestDataRecord record)
        {
            _owner = owner;
            _record = record;
        }

        public event Action<DefenseQuest> OnRecordChanged;

        /// <summary>
        /// The fight is over; asks the server once, until the reply comes.
        /// </summary>
        public void Fulfill()
        {
            if (_waiting)
                return;

            _owner.Command.DefenseQuestDone = true;
            _waiting = true;
        }

        public void ReceiveReply()
        {
            _waiting = false;
        }

        public float DamagePerSecond => _record.DurationSeconds > 0 ? (float)_record.TotalDamage / _record.DurationSeconds : _record.TotalDamage;

        public Character Owner => _owner;

        /// <summary>
        /// Started and its fight time (DoneTime less DurationSeconds) has come.
        /// </summary>
        public bool Playing => _record.Start && TimeHelper.Now >= _record.DoneTime.AddSeconds(-_record.DurationSeconds);

        public DefenseQuestDataRecord Record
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

        public int TotalDamage => _record.TotalDamage;
    }
}
