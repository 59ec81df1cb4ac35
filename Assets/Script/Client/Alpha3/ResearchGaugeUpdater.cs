/*
 * Fills the Image with the progress of the working research employee (item key "rp") whose next
 * work time comes soonest. OnUpdate picks that servant and records the start and end of its
 * current interval, or zeroes the fill when no such servant exists. The OnDraw handler turns the
 * elapsed time into a fill amount.
 */
using Assets.Script.DataType;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Image))]
    public class ResearchGaugeUpdater : ListenerObject
    {
        private DateTime _endTime;
        private Image _image;
        private DateTime _startTime;

        private void Awake()
        {
            ServantListening = true;
            OnDraw += ResearchGaugeUpdater_OnDraw;
            _image = GetComponent<Image>();
        }

        protected override void OnUpdate()
        {
            var servant = CharacterManager.Me.ServantCenter
                .FindAllHiredByRole(ServantRoleType.Employee, "rp")
                .Where(t => t.Working)
                .OrderBy(t => t.Record.NextWorkTime)
                .FirstOrDefault();

            if (servant != null)
            {
                Drawing = true;
                _endTime = servant.Record.NextWorkTime;
                // The interval starts IntervalMilliseconds before NextWorkTime, e.g. 60000 ms
                // before 12:01:00 gives 12:00:00.
                _startTime = servant.Record.NextWorkTime.AddMilliseconds(-servant.Record.IntervalMilliseconds);
            }
            else
            {
                Drawing = false;
                _image.fillAmount = 0;
            }
        }

        private void ResearchGaugeUpdater_OnDraw()
        {
            // Elapsed time over total time, clamped to 0..1; 15 s into a 60 s interval gives 0.25.
            _image.fillAmount = Mathf.Clamp(
                (float) (TimeHelper.Now - _startTime).TotalMilliseconds/
                (float) (_endTime - _startTime).TotalMilliseconds, 0, 1);
        }
    }
}
