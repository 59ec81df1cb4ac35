/*
 * Turns on _target and _jumper when presented delivery quests include one not seen before. On
 * disable the presented quests are saved, and on start the marker shows if any quest is presented.
 * OnUpdate shows it when an unsaved quest appears while _window is closed.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class NewDeliveryImage : ListenerObject
    {
        public Jumper _jumper;
        public GameObject _target;
        public GameObject _window;

        private DeliveryQuest[] _previousValues = new DeliveryQuest[0];

        private void Awake()
        {
            DeliveryQuestListening = true;
            OnDisabled += NewDeliveryImage_OnDisabled;
            OnStart += NewDeliveryImage_OnStart;
        }

        private void NewDeliveryImage_OnDisabled()
        {
            _previousValues = CharacterManager.Me.DeliveryQuestCenter.
            AllPresenteds.
            ToArray();
        }

        private void NewDeliveryImage_OnStart()
        {
            Enable = CharacterManager.Me.DeliveryQuestCenter.AllPresenteds.
            Any();
        }

        protected override void OnUpdate()
        {
            var values = CharacterManager.Me.DeliveryQuestCenter.
            AllPresenteds.
            ToArray();

            // Only additions count, and the saved set is replaced only then. With saved {A,B} and
            // current {B,C}, the marker shows and {B,C} is saved; a later {B} changes nothing.
            if (values.Except(_previousValues).Any())
            {
                if (!_window.activeSelf)
                    Enable = true;

                _previousValues = values;
            }
        }

        private bool Enable
        {
            set
            {
                _target.SetActive(value);
                _jumper.enabled = value;
            }
        }
    }
}
