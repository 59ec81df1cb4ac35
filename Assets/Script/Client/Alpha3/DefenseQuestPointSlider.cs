/*
 * Spawns a sliding label with the signed change whenever the stage's defense quest points change,
 * using the last value seen as the baseline.
 */
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class DefenseQuestPointSlider : ListenerObject
    {
        int _startPoint;

        public DefenseQuestPointSlider()
        {
        }

        void Awake()
        {
            StageListening    = true;
        }

        protected override void OnUpdate()
        {
            var endPoint            = CharacterManager.Me.StageCenter.Active.Record.DefenseQuestPoint;
            var diff        = endPoint - _startPoint;
            if (diff != 0)
            {
                // While the stored value is zero or less, including the first reading, only the
                // baseline is recorded and no label appears.
                if (_startPoint > 0)
                {
                    SlidingLabel.CreateNew(transform.position,
                                           diff.ToString("+#;-#;0"),
                                           diff > 0 ? SlidingLabel.Direction.Top : SlidingLabel.Direction.Bottom,
                                           transform);
                }

                _startPoint = endPoint;
            }
        }
    }
}
