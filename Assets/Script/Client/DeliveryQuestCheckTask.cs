using Assets.Script.Core;
using System;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// Periodic watchdog, every 5 s, that asks the server for the delivery quests when one is past
    /// its expiry with no answer.
    /// </summary>
    public class DeliveryQuestCheckTask : ScheduledTask
    {
        private static DeliveryQuestCheckTask _instance;

        public DeliveryQuestCheckTask(IReporter reporter) : base(nameof(DeliveryQuestCheckTask), reporter)
        {
        }

        public static void StartNew(DateTime time, IReporter reporter)
        {
            if (_instance == null)
            {
                _instance = new DeliveryQuestCheckTask(reporter);
            }
            _instance.Time = time;
            ScheduledTaskManager.Add(_instance);
        }

        public override bool Tick()
        {
            if (CharacterManager.Me.DeliveryQuestCenter.All.Any(t => t.Record.ExpireTime.AddSeconds(5.0) < TimeHelper.Now))
            {
                CharacterManager.Me.Command.DeliveryQuestSync = true;
            }
            Time = TimeHelper.Now.AddSeconds(5.0);
            return false;
        }
    }
}
