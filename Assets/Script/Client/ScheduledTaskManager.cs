using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// Runs every registered task whose time has come; PacketManagerChecker calls Update each frame.
    /// </summary>
    public static class ScheduledTaskManager
    {
        static long _lastKey;
        static List<ScheduledTask> _values = new List<ScheduledTask>();

        public static void Add(ScheduledTask task)
        {
            if (task.InstanceKey != 0)
                return;

            task.InstanceKey = ++_lastKey;
            _values.Add(task);
        }

        public static void Clear()
        {
            foreach (var task in _values)
                task.InstanceKey = 0;
            _values.Clear();
        }

        public static void Remove(ScheduledTask task)
        {
            _values.Remove(task);
            task.InstanceKey = 0;
        }

        public static void Update()
        {
            // A copy, because Tick may add or remove tasks.
            foreach (var task in _values.Where(t => t.Time <= TimeHelper.Now).ToArray())
            {
                if (task.InstanceKey != 0 && task.Tick())
                    Remove(task);
            }
        }
    }
}
