/*
 * Shows the active time machine's points as a filled gauge and a "current/max (percent)" label,
 * with Awake turning on TimeMachineListening and OnUpdate doing the work. Each update compares the
 * points with the value seen last time. On a change it spawns a sliding icon and a sliding signed
 * number, moving up for gains and down for losses, and plays a sound only on gains.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class TimeMachineGaugeUpdater : ListenerObject
    {
        public Image _gaugeImage;
        public GameObject _slidingBasisPosition1;
        public GameObject _slidingBasisPosition2;
        /// <summary>
        /// Point total from the previous update. It starts at 0, so the first update only records
        /// the value and spawns no sliding effects.
        /// </summary>
        private int _lastTimeMachinePoint;
        public Text _valueText;

        private void Awake()
        {
            TimeMachineListening = true;
        }

        protected override void OnUpdate()
        {
            int delta = CharacterManager.Me.TimeMachineCenter.Active.Record.TimeMachinePoint - _lastTimeMachinePoint;
            // Requiring a positive previous value suppresses the effects whenever the old total
            // was zero; a change from 0 to 5 shows no "+5".
            if (_lastTimeMachinePoint > 0 && delta != 0)
            {
                SlidingImage.CreateNew(
                    _slidingBasisPosition1.transform.position,
                    "Image/TimeMachine",
                    delta > 0 ? SlidingImage.Direction.Top : SlidingImage.Direction.Bottom,
                    _slidingBasisPosition1.transform);

                SlidingLabel.CreateNew(
                    _slidingBasisPosition2.transform.position,
                    delta.ToString("+#;-#;0"),
                    delta > 0 ? SlidingLabel.Direction.Top : SlidingLabel.Direction.Bottom,
                    _slidingBasisPosition2.transform);

                if (delta > 0)
                    AudioManager.PlayFx("AudioSource/TimeMachine");
            }
            // Stored before the gauge is drawn, so the next update measures its delta from this
            // value.
            _lastTimeMachinePoint = CharacterManager.Me.TimeMachineCenter.Active.Record.TimeMachinePoint;
            // The ratio is capped at 1, so points above the maximum still show a full gauge; 150
            // of 100 gives 1.0.
            var fill = Mathf.Min(CharacterManager.Me.TimeMachineCenter.Active.Record.TimeMachinePoint / (float)CharacterManager.Me.TimeMachineCenter.Active.Record.MaxTimeMachinePoint, 1.0f);

            _gaugeImage.fillAmount = fill;
            // N0 groups digits with no decimals, and P0 prints the capped fill as a whole
            // percentage; 0.456 shows as roughly 46 in the culture's percent style.
            _valueText.text = string.Format("{0:N0}/{1:N0} ({2:P0})",
                CharacterManager.Me.TimeMachineCenter.Active.Record.TimeMachinePoint,
                CharacterManager.Me.TimeMachineCenter.Active.Record.MaxTimeMachinePoint,
                fill);
        }
    }
}
