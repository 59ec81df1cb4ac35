using Assets.Script.Core;
using System;

namespace Assets.Script.Client
{
    /// <summary>
    /// Periodic watchdog, every 5 s, that asks the server for the defence quest when the active one
    /// is past its end with no answer.
    /// </summary>
    public class DefenseQuestCheckTask : ScheduledTask
    {
        private static DefenseQuestCheckTask _instance;

        public DefenseQuestCheckTask(IReporter reporter) : base(nameof(DefenseQuestCheckTask), reporter)
        {
        }

        public static void StartNew(DateTime time, IReporter reporter)
        {
            if (_instance == null)
            {
                _instance = new DefenseQuestCheckTask(reporter);
            }
            _instance.Time = time;
            ScheduledTaskManager.Add(_instance);
        }

        public override bool Tick()
        {
            var active = CharacterManager.Me.DefenseQuestCenter.Active;
            // The same 5 s grace as CharacterActionCheckTask lets a pending reply arrive first.
            if (active != null && active.Record.DoneTime.AddSeconds(5.0) < TimeHelper.Now)
            {
                CharacterManager.Me.Command.DefenseQuestSync = true;
            }
            Time = TimeHelper.Now.AddSeconds(5.0);
            return false;
        }
    }
}
