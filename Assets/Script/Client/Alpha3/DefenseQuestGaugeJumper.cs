/*
 * Makes the defense quest gauge jump once a second with an error sound once a quest has started
 * but is not yet playing. The number of jumps is set from the seconds left until the quest's done
 * time minus its duration. A repeating invoke runs the jumps and stops when the quest plays, when
 * the count runs out or when the quest ends or goes away.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Image))]
    public class DefenseQuestGaugeJumper : ListenerObject
    {
        /// <summary>
        /// Guards against starting a second repeating invoke while one is already running.
        /// </summary>
        bool _calling;
        int  _count;

        public DefenseQuestGaugeJumper()
        {
        }

        void Awake()
        {
            DefenseQuestListening = true;
            StageListening        = true;
        }

        void CancelJump()
        {
            _calling        = false;
            GetComponent<Jumper>().enabled = false;
            // CancelInvoke without arguments stops every invoke on this component, including the
            // repeating Jump.
            CancelInvoke();
        }

        void Jump()
        {
            var defenseQuest    = CharacterManager.Me.DefenseQuestCenter.Active;
            if (defenseQuest.Playing || _count <= 0)
            {
                CancelJump();
            }
            else
            {
                // Each call uses up one jump and asks the Jumper for a single bounce.
                _count                         =  _count - 1;
                GetComponent<Jumper>().enabled = true;
                GetComponent<Jumper>().Count   = 1;
                AudioManager.PlayFx("AudioSource/Error1");
            }
        }

        protected override void OnUpdate()
        {
            var defenseQuest    = CharacterManager.Me.DefenseQuestCenter.Active;
            if (defenseQuest == null)
            {
                CancelJump();
                return;
            }

            if (defenseQuest.Record.Start)
            {
                if (!_calling)
                {
                    _calling        = true;
                    // Seconds until the quest's done time minus its duration: with a done time of
                    // 12:10:00, a duration of 300 s and now 12:04:50, this gives 10 jumps.
                    _count          = (int) (defenseQuest.Record.DoneTime.AddSeconds(-defenseQuest.Record.DurationSeconds) - TimeHelper.Now).TotalSeconds;
                    // The method is found by its name string, so renaming Jump breaks this call
                    // without a compile error.
                    InvokeRepeating("Jump", 0.0f, 1.0f);
                }
            }
            else
            {
                CancelJump();
            }
        }
    }
}
