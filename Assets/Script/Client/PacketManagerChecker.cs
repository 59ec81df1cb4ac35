using System.Linq;
using Assets.Script.Packets;
using UnityEngine;

namespace Assets.Script.Client
{
    /// <summary>
    /// The scene's driver of the network loop: runs due tasks, queues the commands' packets, posts
    /// the queue and handles the replies, each frame until paused.
    /// </summary>
    public class PacketManagerChecker : MonoBehaviour
    {
        // Seconds without a request after which a Ping keeps the session alive.
        const float PingInterval = 10;
        bool _paused;

        public void Pause()
        {
            _paused = true;
            GameStateHelper.Pause();
        }

        public void Resume()
        {
            _paused = false;
            GameStateHelper.Resume();
        }

        private void Update()
        {
            if (_paused)
                return;

            if (GameStateHelper.Ready)
            {
                ScheduledTaskManager.Update();
                PacketManager.Send(CharacterManager.Me.Command.BuildPackets().ToArray());
                PacketManager.Send(CharacterManager.Me.AdminCommand.BuildPackets().ToArray());
                if (PacketManager.IdleFor(PingInterval))
                    PacketManager.Send(new Ping());
            }

            PacketManager.Post();
            PacketManager.Receive();
        }
    }
}
