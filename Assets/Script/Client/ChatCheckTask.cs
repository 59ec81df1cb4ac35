/*
 * Schedules one shared task that, when it runs, sends a chat packet with an empty message.
 */
using Assets.Script.Core;
using Assets.Script.Packets;
using System;

// 채팅 점검하기
namespace Assets.Script.Client
{
    public class ChatCheckTask : ScheduledTask
    {
        private static ChatCheckTask _instance;

        public ChatCheckTask(IReporter reporter) : base(nameof(ChatCheckTask), reporter)
        {
        }

        public static void StartNew(DateTime time, IReporter reporter)
        {
            // The instance is created once and reused, so the reporter passed on later calls is
            // ignored; only the time is updated before adding again.
            if (_instance == null)
            {
                _instance = new ChatCheckTask(reporter);
            }
            _instance.Time = time;
            ScheduledTaskManager.Add(_instance);
        }

        public override bool Tick()
        {
            PacketManager.Send(new Chat { Message = string.Empty });
            return true;
        }
    }
}
