/*
 * Spawns a sliding difficulty image pointing up or down whenever the stage's defense quest points
 * change. The last value seen is kept as the baseline for the next comparison.
 */
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class DefenseQuestIconSlider : ListenerObject
    {
        int _startPoint;

        public DefenseQuestIconSlider()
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
                // baseline is recorded and no image is spawned.
                if (_startPoint > 0)
                {
                    SlidingImage.CreateNew(
                                           transform.position,
                                           "Image/Difficulty",
                                           diff > 0 ? SlidingImage.Direction.Top : SlidingImage.Direction.Bottom,
                                           transform);
                }

                // Stored whenever the value changes, so the next change is measured from the
                // newest value.
                _startPoint = endPoint;
            }
        }
    }
}
