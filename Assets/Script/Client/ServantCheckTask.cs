using Assets.Script.Core;
using System;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// Periodic watchdog, every 5 s, that has the server sync each working servant whose next work
    /// time is past with no answer.
    /// </summary>
    public class ServantCheckTask : ScheduledTask
    {
        private static ServantCheckTask _instance;

        public ServantCheckTask(IReporter reporter) : base(nameof(ServantCheckTask), reporter)
        {
        }

        public static void StartNew(DateTime time, IReporter reporter)
        {
            if (_instance == null)
            {
                _instance = new ServantCheckTask(reporter);
            }
            _instance.Time = time;
            ScheduledTaskManager.Add(_instance);
        }

        public override bool Tick()
        {
            foreach (var servant in CharacterManager.Me.ServantCenter.All.Where(t => !t.Record.Paused && t.Record.NextWorkTime.AddSeconds(5.0) < TimeHelper.Now))
            {
                CharacterManager.Me.Command.AddInvalidServant(servant.Record.InstanceId);
            }
            Time = TimeHelper.Now.AddSeconds(5.0);
            return false;
        }
    }
}
