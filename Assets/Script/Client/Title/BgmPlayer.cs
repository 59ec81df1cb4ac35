/*
 * Keeps the title music in step with the music setting by checking it once a second from Start.
 */
using UnityEngine;

namespace Assets.Script.Client.Title
{
    public class BgmPlayer : MonoBehaviour
    {
        /// <summary>
        /// True while the repeating Play schedule is active.
        /// </summary>
        bool _play;

        void CheckBgm()
        {
            if (_play)
            {
                if (Configuration.Music)
                    return;

                // Turning music off stops the track and cancels the replay schedule.
                AudioManager.Stop("AudioSource/Title");
                CancelInvoke(nameof(Play));
                _play = false;
            }
            else
            {
                if (!Configuration.Music)
                    return;

                // Turning music on starts playback 2.5 seconds later and replays it every 80
                // seconds.
                InvokeRepeating(nameof(Play), 2.5f, 80f);
                _play = true;
            }
        }

        void Play()
        {
            AudioManager.PlayMusic("AudioSource/Title");
        }

        void Start()
        {
            InvokeRepeating("CheckBgm", 0.0f, 1f);
        }
    }
}
