/*
 * Shows the player character's current timed action as a fill gauge and a text label with the time
 * left. Handlers on the character's action are attached when play turns normal and detached at
 * play end or on destroy. A start event stores the start time, end time and label, writes the
 * label at once and shows the object. A stop event hides it, and a time update moves only the end
 * time. Each draw recomputes the fill from the clock, each tick rewrites the label, and a dead
 * character has its action cancelled.
 */
using System;
using System.Linq.Expressions;
using Assets.Script.DataType;
using Assets.Script.Packets;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class CharacterActionObject : ListenerObject
    {
        /// <summary>
        /// Set on start and moved again by every time update; the fill and the countdown both
        /// measure against it.
        /// </summary>
        private DateTime _endTime;
        public Image _progressImage;
        public Text _progressText;
        /// <summary>
        /// Set only on start, so a later end-time update stretches or shrinks the gauge while
        /// keeping the same origin.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Localized label without the remaining time; the tick appends the countdown to it.
        /// </summary>
        private string _text;

        public CharacterActionObject()
        {
        }

        void Action_OnStart(CharacterAction action)
        {
            _endTime      = action.Time;
            _startTime    = action.BehaviorStartTime;
            // Research takes no target name. None throws ArgumentOutOfRangeException and any other
            // unlisted behavior throws NotImplementedException, so in those cases the method stops
            // before the object is shown.
            _text         =
                action.Owner.Record.CurrentBehavior switch
                {
                    CharacterBehaviorType.Convert => string.Format(LocaleStringManager.Table["$c_converting"],
                                                                   action.TargetName),
                    CharacterBehaviorType.Forge => string.Format(LocaleStringManager.Table["$c_forging"],
                                                                 action.TargetName),
                    CharacterBehaviorType.Gather => string.Format(LocaleStringManager.Table["$c_gathering"],
                                                                  action.TargetName),
                    CharacterBehaviorType.None => throw new ArgumentOutOfRangeException(),
                    CharacterBehaviorType.Research => LocaleStringManager.Table["$c_researching"],
                    CharacterBehaviorType.Sell => string.Format(LocaleStringManager.Table["$c_selling"],
                                                                action.TargetName),
                    CharacterBehaviorType.Supply => string.Format(LocaleStringManager.Table["$c_supplying"],
                                                                  action.TargetName),
                    _ => throw new NotImplementedException()
                };
            // Fills the label before activation so the object never appears with the previous
            // action's text.
            CharacterActionObject_OnTick();
            gameObject.SetActive(true);
        }

        void Action_OnStop(CharacterAction action)
        {
            gameObject.SetActive(false);
        }

        void Action_OnUpdateTime(CharacterAction action)
        {
            _endTime = action.Time;
        }

        void Awake()
        {
            CharacterListening            =  true;
            Drawing                       =  true;
            Ticking                       =  true;
            OnDraw                        += CharacterActionObject_OnDraw;
            OnTick                        += CharacterActionObject_OnTick;
            GameStateHelper.OnPlayEnd     += GameStateHelper_OnPlayEnd;
            GameStateHelper.OnPlayNormal  += GameStateHelper_OnPlayNormal;
        }

        void CharacterActionObject_OnDraw()
        {
            // Share of the span already elapsed: with a start of 10:00:00, an end of 10:01:00 and
            // now 10:00:15, this gives 15000 / 60000 = 0.25.
            var progress        = (TimeHelper.Now - _startTime).TotalMilliseconds
                                / (_endTime - _startTime).TotalMilliseconds;
            // Mathf.Lerp clamps its third argument to 0..1, so an overdue action stays full and
            // one not yet begun stays empty.
            var fillAmount      = Mathf.Lerp(0.0f, 1.0f, (float) progress);
            _progressImage.fillAmount         = fillAmount;
        }

        void CharacterActionObject_OnTick()
        {
            var now     = TimeHelper.Now;
            var text    = null as string;
            // With 90 seconds left the label reads "text (01:30)"; once the end time has passed,
            // only the bare text is shown.
            if (_endTime > now)
            {
                var remaining    = _endTime - now;
                // The backslash escapes the colon, which TimeSpan custom format strings require
                // for literal characters.
                text = $"{_text} ({remaining.ToString("mm\\:ss")})";
            }
            else
                text = _text;

            _progressText.text      = text;
        }

        void GameStateHelper_OnPlayEnd()
        {
            // Must mirror the attachments in GameStateHelper_OnPlayNormal one for one, or a
            // handler would keep firing on this object.
            CharacterManager.Me.Action.OnStart      -= Action_OnStart;
            CharacterManager.Me.Action.OnStop       -= Action_OnStop;
            CharacterManager.Me.Action.OnUpdateTime -= Action_OnUpdateTime;
        }

        void GameStateHelper_OnPlayNormal()
        {
            CharacterManager.Me.Action.OnStart      += Action_OnStart;
            CharacterManager.Me.Action.OnStop       += Action_OnStop;
            CharacterManager.Me.Action.OnUpdateTime += Action_OnUpdateTime;
        }

        public void OnCancel()
        {
            CharacterManager.Me.Action.RequestStop();
        }

        void OnDestroy()
        {
            GameStateHelper.OnPlayEnd     -= GameStateHelper_OnPlayEnd;
            GameStateHelper.OnPlayNormal  -= GameStateHelper_OnPlayNormal;
            // Destroyed during play, the action's handlers are detached as play end would.
            if (GameStateHelper.Ready)
                GameStateHelper_OnPlayEnd();
        }

        protected override void OnUpdate()
        {
            // A dead character asks for its action to stop and then calls ReceiveReply, in that
            // order.
            if (!CharacterManager.Me.Record.Alive)
            {
                OnCancel();
                CharacterManager.Me.Action.ReceiveReply();
            }
        }
    }
}
