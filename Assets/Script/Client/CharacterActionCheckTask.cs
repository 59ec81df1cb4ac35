/*
 * Runs one repeating check, every 5 seconds, that the local character's recorded behavior agrees
 * with whether its action task holds an InstanceKey. When they disagree past a 5-second grace, it
 * sets the Command's CharacterBehaviorSync flag.
 */
using Assets.Script.Core;
using Assets.Script.DataType;

namespace Assets.Script.Client
{
    public class CharacterActionCheckTask : ScheduledTask
    {
        /// <summary>
        /// Shared by every StartNew call, so there is only ever one checker.
        /// </summary>
        private static CharacterActionCheckTask _instance;

        public CharacterActionCheckTask(IReporter reporter)
            : base(typeof(CharacterActionCheckTask).Name, reporter)
        {
        }

        /// <summary>
        /// Only the first call creates the instance; later calls move its next run time, keep the
        /// first reporter, and schedule it again after the manager was cleared.
        /// </summary>
        public static void StartNew(System.DateTime time, IReporter reporter)
        {
            if (_instance == null)
            {
                _instance = new CharacterActionCheckTask(reporter);
            }

            ScheduledTaskManager.Add(_instance);
            _instance.Time = time;
        }

        /// <summary>
        /// Always reschedules itself 5 s after now and returns false, whether or not a sync was
        /// flagged.
        /// </summary>
        public override bool Tick()
        {
            if (Invalid)
            {
                CharacterManager.Me.Command.CharacterBehaviorSync = true;
            }

            Time = TimeHelper.Now.AddSeconds(5.0);

            return false;
        }

        /// <summary>
        /// A mismatch is a resting record with a non-zero action InstanceKey, or a working record
        /// with a zero one. It counts only after the action's Time plus 5 s: with Time at t, now at
        /// t+6 s gives true and t+4 s gives false.
        /// </summary>
        private bool Invalid
        {
            get
            {
                if (CharacterManager.Me.Record.CurrentBehavior == CharacterBehaviorType.Rest)
                {
                    if (CharacterManager.Me.Action.InstanceKey != 0)
                    {
                        if (CharacterManager.Me.Action.Time.AddSeconds(5.0) < TimeHelper.Now)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (CharacterManager.Me.Action.InstanceKey == 0)
                    {
                        if (CharacterManager.Me.Action.Time.AddSeconds(5.0) < TimeHelper.Now)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
    }
}
