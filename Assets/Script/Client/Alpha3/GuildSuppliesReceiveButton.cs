/*
 * Enables the guild supplies button only once the current time reaches the player's next supplies
 * time. The time is copied from the record on each update. A draw handler compares it with the
 * clock again between updates, so the button can turn on once that moment passes.
 */
namespace Assets.Script.Client.Alpha3 
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    public class GuildSuppliesReceiveButton : ListenerObject
    {
        /// <summary>
        /// MaxValue keeps the button disabled until the first update copies the record's time.
        /// </summary>
        private DateTime _nextTime = DateTime.MaxValue;

        void Awake()
        {
            CharacterListening = true;
            OnDraw += GuildSuppliesReceiveButton_OnDraw;
            Drawing = true;
        }

        void GuildSuppliesReceiveButton_OnDraw()
        {
            var now = TimeHelper.Now;

            GetComponent<Button>().interactable = now >= _nextTime;
        }

        public void OnClick()
        {
            CharacterManager.Me.Command.GuildSupplies = true;
        }

        protected override void OnUpdate()
        {
            var now = TimeHelper.Now;

            if (_nextTime != CharacterManager.Me.Record.NextGuildSuppliesTime)
            {
                _nextTime = CharacterManager.Me.Record.NextGuildSuppliesTime;
            }

            GetComponent<Button>().interactable = now >= _nextTime;
        }
    }
}
