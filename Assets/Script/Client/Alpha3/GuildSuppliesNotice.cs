/*
 * Alerts the player when guild supplies become available. It copies the player's next supplies
 * time from the record on each update. When the current time reaches that time, it turns the root
 * on and plays an alarm sound. Ticking stays on only while that time is still ahead. A click sets
 * the supplies command flag.
 */
namespace Assets.Script.Client.Alpha3 
{
    using System;
    using UnityEngine;

    public class GuildSuppliesNotice : ListenerObject
    {
        public GameObject _root;

        /// <summary>
        /// MaxValue keeps the notice from ever being ready until the first update copies the
        /// record's time.
        /// </summary>
        private DateTime _nextTime = DateTime.MaxValue;

        void Awake()
        {
            CharacterListening = true;
            OnTick += GuildSuppliesNotice_OnTick;
        }

        void GuildSuppliesNotice_OnTick()
        {
            var ready = TimeHelper.Now >= _nextTime;
            Ticking = !ready;

            // The alarm plays only when the root actually switches on, not on every tick while it
            // is already showing.
            if (_root.activeSelf != ready)
            {
                _root.SetActive(ready);

                if (ready)
                {
                    AudioManager.PlayFx("AudioSource/Alarm1");
                }
            }
        }

        public void OnClick()
        {
            CharacterManager.Me.Command.GuildSupplies = true;
        }

        protected override void OnUpdate()
        {
            if (_nextTime != CharacterManager.Me.Record.NextGuildSuppliesTime)
            {
                _nextTime = CharacterManager.Me.Record.NextGuildSuppliesTime;
            }

            GuildSuppliesNotice_OnTick();
        }
    }
}
