using Assets.Script.Core;
using System;

namespace Assets.Script.Client
{
    /// <summary>
    /// A job that ScheduledTaskManager runs once its Time (server time) has come.
    /// </summary>
    public abstract class ScheduledTask
    {
        protected ScheduledTask(string name, IReporter reporter)
        {
            Logger = new Logger(name, reporter);
        }

        protected Logger Logger { get; private set; }

        /// <summary>
        /// 0 while the task is not in the manager.
        /// </summary>
        public long InstanceKey { get; internal set; }

        public DateTime Time { get; set; }

        /// <summary>
        /// True when the task is finished and leaves the manager; false keeps it with its Time.
        /// </summary>
        public abstract bool Tick();
    }
}
