/*
 * Gauge that fills while a servant of the given role works on the item named by _itemKey. OnUpdate
 * picks the hired servant with the soonest future NextWorkTime and hands it to ActiveServant,
 * which moves the start and stop handlers over to that servant. The start handler records the work
 * interval and the stop handler clears the gauge. The OnDraw handler turns the elapsed time into a
 * fill amount.
 */
using Assets.Script.DataType;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Image))]
    public class ResourceEntityWorkingGaugeUpdater : ListenerObject
    {
        private Servant _activeServant;
        private Image _gaugeImage;
        private DateTime _nextTime = DateTime.MaxValue;
        private DateTime _startTime = DateTime.MinValue;
        public string _itemKey;
        public ServantRoleType _servantRole;

        /// <summary>
        /// Setting the same servant again returns early, so the handlers are never attached twice.
        /// A new servant is synced at once by calling the start or stop handler that matches its
        /// current Working state, and null clears the gauge.
        /// </summary>
        private Servant ActiveServant
        {
            set
            {
                if (value == _activeServant)
                {
                    return;
                }

                if (_activeServant != null)
                {
                    _activeServant.OnStart -= _activeServant_OnStart;
                    _activeServant.OnStop -= _activeServant_OnStop;
                }

                _activeServant = value;

                if (_activeServant != null)
                {
                    _activeServant.OnStart += _activeServant_OnStart;
                    _activeServant.OnStop += _activeServant_OnStop;

                    if (_activeServant.Working)
                    {
                        _activeServant_OnStart(_activeServant);
                    }
                    else
                    {
                        _activeServant_OnStop(_activeServant);
                    }
                }
                else
                {
                    Drawing = false;
                    _gaugeImage.fillAmount = 0;
                }
            }
        }

        public string ItemKey
        {
            get { return _itemKey; }
            set { _itemKey = value; }
        }

        private void _activeServant_OnStart(Servant servant)
        {
            Drawing = true;
            _nextTime = servant.Record.NextWorkTime;
            // The interval starts IntervalMilliseconds before NextWorkTime, e.g. a 30000 ms
            // interval ending at 10:00:30 started at 10:00:00.
            _startTime = servant.Record.NextWorkTime.AddMilliseconds(-servant.Record.IntervalMilliseconds);
        }

        private void _activeServant_OnStop(Servant servant)
        {
            Drawing = false;
            _gaugeImage.fillAmount = 0;
        }

        private void Awake()
        {
            ActiveRecipeListening = true;
            ServantListening = true;
            OnDraw += ResourceEntityWorkingGaugeUpdater_OnDraw;
            // The servant outlives this gauge, so its handlers are detached on destroy.
            OnDestroying += () => ActiveServant = null;
            _gaugeImage = GetComponent<Image>();
            _gaugeImage.fillAmount = 0;
        }

        protected override void OnUpdate()
        {
            ActiveServant = CharacterManager.Me.ServantCenter
                .FindAllHiredByRole(_servantRole, _itemKey)
                .Where(t => t.Record.NextWorkTime > TimeHelper.Now)
                .OrderBy(t => t.Record.NextWorkTime)
                .FirstOrDefault();
        }

        private void ResourceEntityWorkingGaugeUpdater_OnDraw()
        {
            var now = TimeHelper.Now;
            // Elapsed time over the total interval, clamped to 0..1; 20 s into a 40 s interval
            // fills half the gauge.
            _gaugeImage.fillAmount = Mathf.Clamp(
                (float) (now - _startTime).TotalMilliseconds/
                (float) (_nextTime - _startTime).TotalMilliseconds, 0, 1);
        }
    }
}
