using Assets.Script.Core;
using Assets.Script.Packets;
using System;

namespace Assets.Script.Client
{
    /// <summary>
    /// A hired servant, scheduled to work at its next work time: each time it asks the server for
    /// the work (ServantTick), whose answer brings the next work time.
    /// </summary>
    public class Servant : ScheduledTask
    {
        Character _owner;
        ServantDataRecord _record;
        /// <summary>
        /// True while a tick is out to the server; Start, run on every answer, clears it.
        /// </summary>
        bool _waiting;

        public Servant(Character owner, ServantDataRecord record, IReporter reporter)
            : base(nameof(Servant), reporter)
        {
            _owner = owner;
            _record = record;
        }

        public event Action<Servant> OnRecordChanged;

        public event Action<Servant> OnStart;

        public event Action<Servant> OnStop;

        /// <summary>
        /// Runs after every upsert, the one that removed the servant included. A paused or deleted
        /// servant, or one whose next work time has passed (the server did not move it: the work
        /// could not be done), stops until the next record.
        /// </summary>
        public void Start()
        {
            _waiting = false;

            if (_record.Paused || _record.Deleted || _record.NextWorkTime <= TimeHelper.Now)
            {
                ScheduledTaskManager.Remove(this);
                OnStop?.Invoke(this);
                return;
            }

            Time = _record.NextWorkTime;
            ScheduledTaskManager.Add(this);
            OnStart?.Invoke(this);
        }

        /// <summary>
        /// Stays scheduled while the tick is out, so the servant keeps counting as working.
        /// </summary>
        public override bool Tick()
        {
            if (!_waiting)
            {
                _owner.Command.AddServant(_record.InstanceId);
                _waiting = true;
            }

            Time = Time.AddSeconds(0.3);
            return false;
        }

        /// <summary>
        /// A locale key, from the hire template of the servant's role and level.
        /// </summary>
        public string DisplayName => ServantManager.FindCandidate(_record.Role, _record.Level).DisplayName;

        public Character Owner => _owner;

        public ServantDataRecord Record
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

        public bool Working => InstanceKey != 0 && !_record.Paused;
    }
}
