/*
 * Shows the active stage's durability gauge and runs a timed defense round for the active defense
 * quest. With no round running, CheckState clears the stage's durability lock and starts or
 * schedules StartCombat for a started quest. With a round running, it ends the round and fulfils
 * the quest when durability reaches zero or the end time passes. During a round the draw handler
 * sets the durability lock from DamagePerSecond and the started seconds, refreshes the gauge and
 * calls CheckState again. PlaySliding and PlaySlidingForMax pop up a rising or falling amount
 * whenever durability or its maximum changes.
 */
using Assets.Script.Packets;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class DurabilityGaugeUpdater : ListenerObject
    {
        // -----
        // variables
        // -----
        private DefenseQuest _activeCache;
        /// <summary>
        /// Together with the quest cache above, this describes the running round: the end is the
        /// quest's DoneTime. Both drop back to null and DateTime.MaxValue whenever the round stops.
        /// </summary>
        private DateTime _endTime;
        public Image _gaugeImage;
        /// <summary>
        /// Last durability passed to PlaySliding. Zero or less suppresses the next popup, which
        /// covers the first call because the field starts at 0.
        /// </summary>
        private int _previousDurability;
        private int _previousMaxDurability;
        private DateTime _previousTime;
        public Shaker _shakedIcon;
        public GameObject _slidingBasisPosition1;
        public GameObject _slidingBasisPosition2;
        /// <summary>
        /// Round start, DoneTime minus DurationSeconds; the draw handler counts elapsed seconds
        /// from it.
        /// </summary>
        private DateTime _startTime;
        public Text _valueText;

        // -----
        // event handlers
        // -----
        private void Awake()
        {
            DefenseQuestListening = true;
            StageListening = true;
            OnDraw += DurabilityGaugeUpdater_OnDraw;
        }

        // -----
        // private methods
        // -----
        private void CheckState()
        {
            // A cached quest that is no longer the active one ends the round without fulfilling
            // anything. After this block, a non-null cache always equals the active quest.
            if (_activeCache != null && CharacterManager.Me.DefenseQuestCenter.Active != _activeCache)
            {
                _activeCache = null;
                _endTime = DateTime.MaxValue;
                _previousTime = DateTime.MaxValue;
                _startTime = DateTime.MaxValue;
                Drawing = false;
                _shakedIcon.enabled = false;
            }
            Stage stage = CharacterManager.Me.StageCenter.Active;
            if (_activeCache != null)
            {
                // A round ends on zero durability or on reaching its end time. The previous
                // durability is stored so the next PlaySliding compares against the final value.
                if (stage.Durability <= 0 || TimeHelper.Now >= _endTime)
                {
                    _activeCache = null;
                    _endTime = DateTime.MaxValue;
                    _previousTime = DateTime.MaxValue;
                    _previousDurability = stage.Durability;
                    _startTime = DateTime.MaxValue;
                    Drawing = false;
                    // complete
                    CharacterManager.Me.DefenseQuestCenter.Active.Fulfill();
                    _shakedIcon.enabled = false;
                }
            }
            else
            {
                // With no round running, the lock is cleared on every check.
                stage.ClearDurabilityLock();
                // A start still waiting is dropped, then queued again for the quest now active.
                CancelInvoke(nameof(StartCombat));
                DefenseQuest quest = CharacterManager.Me.DefenseQuestCenter.Active;
                if (quest != null && quest.Record.Start)
                {
                    if (quest.Playing)
                    {
                        StartCombat();
                    }
                    else
                    {
                        // This delays StartCombat until DoneTime minus DurationSeconds. DoneTime
                        // 12:05:00 with a 300 s duration starts at 12:00:00, so at 11:59:50
                        // StartCombat is queued 10 s ahead.
                        Invoke(nameof(StartCombat), (float)(quest.Record.DoneTime.AddSeconds(-quest.Record.DurationSeconds) - TimeHelper.Now).TotalSeconds);
                    }
                }
            }
        }

        private void DurabilityGaugeUpdater_OnDraw()
        {
            Stage stage = CharacterManager.Me.StageCenter.Active;
            // The lock counts started seconds, not elapsed ones: 2.4 s after the start gives
            // (int)3.4 = 3, so 20 damage per second locks 60. This handler dereferences the cache,
            // so Drawing must be on only while a round runs.
            int lockedDurability = (int)(_activeCache.DamagePerSecond * (int)((TimeHelper.Now - _startTime).TotalSeconds + 1));
            stage.SetDurabilityLock(lockedDurability);
            PlaySliding(stage.Durability);
            SetGauge(stage);
            // Checking at the end of each drawn frame is what ends the round once durability or
            // time runs out; the check also turns drawing off.
            CheckState();
        }

        protected override void OnUpdate()
        {
            // CheckState runs first, so a round that has ended or changed is settled before the
            // popups and gauge read stage values.
            CheckState();
            Stage stage = CharacterManager.Me.StageCenter.Active;
            PlaySliding(stage.Durability);
            PlaySlidingForMax(stage.Record.MaxDurability);
            SetGauge(stage);
        }

        // -----
        // private methods
        // -----
        private void PlaySliding(int durability)
        {
            int diff = durability - _previousDurability;
            // No popup appears while the previous value is zero or less, which covers the first
            // refresh and a round that ended at zero.
            if (_previousDurability > 0)
            {
                if (diff > 0)
                {
                    SlidingImage.CreateNew(_slidingBasisPosition1.transform.position, "Image/Supply", SlidingImage.Direction.Top, _slidingBasisPosition1.transform);
                    // The custom format adds a sign to non-zero amounts: 15 gives "+15", -7 gives
                    // "-7".
                    SlidingLabel.CreateNew(_slidingBasisPosition2.transform.position, diff.ToString("+#;-#;0"), SlidingLabel.Direction.Top, _slidingBasisPosition2.transform);
                    // Only increases play the alarm sound; decreases show the downward popup
                    // silently.
                    AudioManager.PlayFx("AudioSource/Alarm4");
                }
                else if (diff < 0)
                {
                    SlidingImage.CreateNew(_slidingBasisPosition1.transform.position, "Image/Supply", SlidingImage.Direction.Bottom, _slidingBasisPosition1.transform);
                    SlidingLabel.CreateNew(_slidingBasisPosition2.transform.position, diff.ToString("+#;-#;0"), SlidingLabel.Direction.Bottom, _slidingBasisPosition2.transform);
                }
            }
            _previousDurability = durability;
        }

        private void PlaySlidingForMax(int maxDurability)
        {
            int diff = maxDurability - _previousMaxDurability;
            // Same popup rules as for durability but without sound; the first call only records
            // the maximum.
            if (_previousMaxDurability > 0)
            {
                if (diff > 0)
                {
                    SlidingImage.CreateNew(_slidingBasisPosition1.transform.position, "Image/Supply", SlidingImage.Direction.Top, _slidingBasisPosition1.transform);
                    SlidingLabel.CreateNew(_slidingBasisPosition2.transform.position, diff.ToString("+#;-#;0"), SlidingLabel.Direction.Top, _slidingBasisPosition2.transform);
                }
                else if (diff < 0)
                {
                    SlidingImage.CreateNew(_slidingBasisPosition1.transform.position, "Image/Supply", SlidingImage.Direction.Bottom, _slidingBasisPosition1.transform);
                    SlidingLabel.CreateNew(_slidingBasisPosition2.transform.position, diff.ToString("+#;-#;0"), SlidingLabel.Direction.Bottom, _slidingBasisPosition2.transform);
                }
            }
            _previousMaxDurability = maxDurability;
        }

        private void SetGauge(Stage stage)
        {
            float progress = Mathf.Clamp01(stage.DurabilityProgress);
            _gaugeImage.fillAmount = progress;
            // The numerator is capped at MaxDurability even when Durability exceeds it, and the
            // clamped progress is printed as a percentage with no decimals.
            _valueText.text = string.Format("{0:N0}/{1:N0} ({2:P0})", Mathf.Min(stage.Durability, stage.Record.MaxDurability), stage.Record.MaxDurability, progress);
        }

        private void StartCombat()
        {
            _activeCache = CharacterManager.Me.DefenseQuestCenter.Active;
            _endTime = _activeCache.Record.DoneTime;
            // A record that is not started leaves the start at DateTime.MaxValue; CheckState only
            // calls or queues StartCombat for started records.
            _previousTime = _activeCache.Record.Start ? _activeCache.Record.DoneTime.AddSeconds(-_activeCache.Record.DurationSeconds) : DateTime.MaxValue;
            // Taking the current durability as the baseline means popups during the round show
            // only changes from this point on.
            _previousDurability = CharacterManager.Me.StageCenter.Active.Durability;
            _startTime = _previousTime;
            Drawing = true;
            // Disabling and then re-enabling the Shaker makes Unity run its disable and enable
            // callbacks again, restarting it even if it was already enabled.
            _shakedIcon.enabled = false;
            _shakedIcon.enabled = true;
        }
    }
}
