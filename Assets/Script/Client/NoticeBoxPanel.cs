/*
 * Shows notices one at a time in a single on-screen panel and also logs each notice as a system
 * message. The static Show goes through _instance, which Awake sets, so Show works only after a
 * panel has awoken. AddMessage queues the text and starts the Play coroutine when it is idle. Play
 * drains the queue, showing each notice for its seconds and then fading it out over one second.
 * The _force flag cuts the current notice short so the next queued one appears at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client
{
    public class NoticeBoxPanel : MonoBehaviour
    {
        #region フィールド
        static NoticeBoxPanel _instance;
        public Image _backgroundImage;
        public Text _text;
        Color _backgroundColor;
        Color _textColor;
        bool _force;
        /// <summary>
        /// Each entry pairs the notice text with how many seconds it stays fully visible.
        /// </summary>
        Queue<KeyValuePair<string, float>> _messages = new Queue<KeyValuePair<string, float>>();
        bool _playing;
        #endregion

        #region STATIC処理
        public static void Show(string message, float seconds, bool force)
        {
            _instance.AddMessage(message, seconds);
            // On an idle panel, Play has already dequeued the new message by this point, so the
            // count is zero and force is not set. On a busy panel, a true force makes the notice
            // on screen give way to the queue.
            if (_instance._messages.Count > 0)
                _instance._force = force;

            // Newlines become two spaces so the logged system message stays on one line.
            MessageManager.AddNewSystemMessage(message.Replace(Environment.NewLine, "  "));
        }
        #endregion

        #region 処理
        void AddMessage(string message, float seconds)
        {
            _messages.Enqueue(new KeyValuePair<string, float>(message, seconds));
            if (!_playing)
            {
                // The object is activated first because Unity does not start coroutines on an
                // inactive GameObject.
                gameObject.SetActive(true);
                StartCoroutine(Play());
            }
        }

        void Awake()
        {
            // Only the first panel to awake is reachable through Show.
            if (_instance == null)
                _instance = this;

            // The inspector colours are cached as the fully visible state, because each fade
            // overwrites the live colours.
            _backgroundColor = _backgroundImage.color;
            _textColor = _text.color;
        }

        IEnumerator Play()
        {
            _playing = true;
            while (_messages.Count > 0)
            {
                var msg = _messages.Dequeue();
                _backgroundImage.color = _backgroundColor;
                _text.color = _textColor;
                _text.text = msg.Key;
                // The flag is reset for every notice, so an earlier skip does not cut the new one
                // short.
                _force = false;

                var time = TimeHelper.Now;
                // With seconds = 3, the wait ends once just over 3 seconds have passed, or sooner
                // if forced.
                yield return new WaitUntil(() => _force || (TimeHelper.Now - time).TotalSeconds > msg.Value);
                // A forced notice skips its fade and goes straight to the next entry.
                if (_force)
                    continue;

                var duration = 1000;
                var transparent = new Color(0, 0, 0, 0);
                var expire = TimeHelper.Now.AddMilliseconds(duration);
                while (TimeHelper.Now < expire)
                {
                    if (_force)
                        break;

                    // t falls from 1 to 0 across the 1000 ms. With 250 ms left, t = 0.25 and both
                    // colours are lerped a quarter of the way from transparent black. Max keeps t
                    // from going negative after expiry.
                    var t = Mathf.Max((float)(expire - TimeHelper.Now).TotalMilliseconds / duration, 0);
                    _backgroundImage.color = Color.Lerp(transparent, _backgroundColor, t);
                    _text.color = Color.Lerp(transparent, _textColor, t);
                    yield return null;
                }
            }
            // With the queue empty, the panel hides and _playing clears, so the next AddMessage
            // starts Play again.
            gameObject.SetActive(false);
            _playing = false;
        }
        #endregion
    }
}
