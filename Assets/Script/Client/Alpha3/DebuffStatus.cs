/*
 * Shows a buff slot that counts down to when the next guild supplies can be received. The slot is
 * created the first time a future time is seen, and later updates move its end time. It is
 * destroyed once the time is past, unset (DateTime.MaxValue) or the character is dead. The slot's
 * own end callback clears the stored reference so that a new slot can be created.
 */
using System;
using System.Linq.Expressions;
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class DebuffStatus : ListenerObject
    {
        /// <summary>
        /// Holds the slot while it is shown; null means no slot exists.
        /// </summary>
        BuffSlot _guildSupplies;
        public DebuffStatus()
        {
        }

        void Awake()
        {
            CharacterListening        =  true;
        }

        protected override void OnUpdate()
        {
            var now     = TimeHelper.Now;
            // DateTime.MaxValue marks that no wait is pending.
            if (CharacterManager.Me.Record.NextGuildSuppliesTime != DateTime.MaxValue
             && CharacterManager.Me.Record.NextGuildSuppliesTime > now)
            {
                if (_guildSupplies == null)
                    _guildSupplies    = BuffSlot.CreateNew(CharacterManager.Me.Record.GuildSuppliesDebuffIconImagePath,
                                                           "다음 길드 지급품을 받기 위해 기다려야 하는 시간입니다.",
                                                           CharacterManager.Me.Record.NextGuildSuppliesTime,
                                                           false,
                                                           0,
                                                           false,
                                                           () =>
                                                           {
                                                               // Runs when the slot ends by itself, so this object
                                                               // does not keep a reference to a slot that is gone.
                                                               _guildSupplies = null;
                                                           });
                else
                {
                    // The slot is kept, and only its end time follows a changed wait time.
                    _guildSupplies.EndTime    = CharacterManager.Me.Record.NextGuildSuppliesTime;
                }
            }
            else
            {
                if (_guildSupplies != null)
                {
                    Destroy(_guildSupplies.gameObject);
                    _guildSupplies    = null;
                }
            }

            // A dead character loses the slot as well, in addition to the timing check above.
            if (!CharacterManager.Me.Record.Alive)
            {
                if (_guildSupplies != null)
                {
                    Destroy(_guildSupplies.gameObject);
                    _guildSupplies    = null;
                }
            }
        }
    }
}
