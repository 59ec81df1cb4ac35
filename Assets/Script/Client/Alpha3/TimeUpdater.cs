/*
 * Drives a countdown widget for a timed group chosen in the inspector, and only the guild supplies
 * group has behaviour; the other values leave it hidden. OnUpdate rebuilds the start and end of
 * the current interval from the character record. It shows the root only when that interval has
 * positive length. While drawing, OnDraw refreshes the progress gauge and remaining-time text
 * until the end passes, then shows the completion message and turns Drawing off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class TimeUpdater : ListenerObject
    {
        public enum GroupType
        {
            GuildSupplies = 0,
            __Unused1 = 1,
            __Unused2 = 2,
            __Unused3 = 3,
            __Unused4 = 4,
        }

        private string _completeMessage;
        public Image _gaugeImage;
        public GroupType _group;
        /// <summary>
        /// Starts at DateTime.MaxValue, so the first guild supplies update sees a difference from
        /// the record and computes both times.
        /// </summary>
        private DateTime _nextTime = DateTime.MaxValue;
        public GameObject _root;
        /// <summary>
        /// Kept paired with _nextTime: it is always recomputed as the end time minus the interval
        /// minutes.
        /// </summary>
        private DateTime _startTime = DateTime.MinValue;
        public Text _timeText;

        private void Awake()
        {
            CharacterListening = true;
            OnDraw += TimeUpdater_OnDraw;
        }

        protected override void OnUpdate()
        {
            var show = false;

            switch (_group)
            {
            case GroupType.GuildSupplies:
                // Times are rebuilt only when the record's next time changes. The start is the
                // next time minus the interval, so an end 30 minutes away with a 30-minute
                // interval begins now.
                if (_nextTime != CharacterManager.Me.Record.NextGuildSuppliesTime)
                {
                    _nextTime = CharacterManager.Me.Record.NextGuildSuppliesTime;
                    _startTime = CharacterManager.Me.Record.NextGuildSuppliesTime
                        .AddMinutes(-CharacterManager.Me.Record.NextGuildSuppliesIntervalMinutes);
                }
                _completeMessage = "완료";
                // False when the interval minutes are zero or negative, because the start then
                // equals or follows the end.
                show = _nextTime > _startTime;
                break;
            case GroupType.__Unused1:
                break;
            case GroupType.__Unused2:
                break;
            case GroupType.__Unused3:
                break;
            case GroupType.__Unused4:
                break;
            // Any value outside the declared enum members throws here.
            default:
                throw new NotImplementedException();
            }
            _root.SetActive(show);

            // The direct draw call updates the gauge and text in this same update instead of
            // leaving them stale until the next draw.
            Drawing = show;
            if (show)
                TimeUpdater_OnDraw();
        }

        private void TimeUpdater_OnDraw()
        {
            var now = TimeHelper.Now;
            // Fraction of the interval already elapsed, clamped to 0–1. With 20 of 30 minutes
            // gone, it gives about 0.67.
            _gaugeImage.fillAmount = Mathf.Clamp((float)(now - _startTime).TotalMilliseconds / (float)(_nextTime - _startTime).TotalMilliseconds, 0.0f, 1.0f);
            if (_nextTime >= now)
            {
                var timeSpan = _nextTime - now;
                if (timeSpan.TotalHours < 1)
                {
                    // Under an hour, the remaining ticks become a DateTime counted from year one,
                    // so "mm:ss" prints 4 minutes 5 seconds as "04:05".
                    var remaining = new DateTime(Math.Max(timeSpan.Ticks, 0));
                    _timeText.text = remaining.ToString("mm:ss");
                }
                else
                {
                    // For an hour or more, the text shows whole hours plus the minutes component,
                    // so 2 h 5 min 40 s shows as "2h 5m" and the seconds are dropped.
                    _timeText.text = string.Format("{0}h {1}m", (int)timeSpan.TotalHours, timeSpan.Minutes);
                }
            }
            else
            {
                // Once the end time has passed, the completion message replaces the countdown if
                // it is set, and drawing stops until OnUpdate turns it on again.
                if (!string.IsNullOrWhiteSpace(_completeMessage))
                    _timeText.text = _completeMessage;

                Drawing = false;
            }
        }
    }
}
