/*
 * Keeps one shared task alive that sets the local character's guild-refresh flag while it belongs
 * to a guild, then reschedules itself each tick.
 */
using Assets.Script.Core;
using System;

namespace Assets.Script.Client
{
    /// <summary>
    /// Refreshes the guild of a character in one, every 50 s.
    /// </summary>
    public class GuildInfoCheckTask : ScheduledTask
    {
        private static GuildInfoCheckTask _instance;

        public GuildInfoCheckTask(IReporter reporter) : base(nameof(GuildInfoCheckTask), reporter)
        {
        }

        /// <summary>
        /// Reuses the single instance, so a later call only moves its time and ignores the new
        /// reporter.
        /// </summary>
        public static void StartNew(DateTime time, IReporter reporter)
        {
            if (_instance == null)
            {
                _instance = new GuildInfoCheckTask(reporter);
            }
            _instance.Time = time;
            ScheduledTaskManager.Add(_instance);
        }

        public override bool Tick()
        {
            if (CharacterManager.Me.Record.GuildInstanceId != 0)
            {
                CharacterManager.Me.Command.GuildInfoUpdate = true;
            }
            // Counted from now rather than from the previous Time, so a late tick does not trigger
            // a burst of catch-up runs.
            Time = TimeHelper.Now.AddSeconds(50.0);
            return false;
        }
    }
}
