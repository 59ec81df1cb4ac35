/*
 * Raises the alpha of the Image and Text components under this object from 0 to 1 over a
 * wall-clock duration, then activates the next object. Awake hides the object, and the Start
 * coroutine shows it again, steps alpha once per frame, forces the final value and hands off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Facebook.Unity;


namespace Assets.Script.Client.Title
{
    public class FadeOut : MonoBehaviour
    {
        public GameObject _next;
        /// <summary>
        /// Measured against DateTime.UtcNow, so the fade does not follow Time.timeScale.
        /// </summary>
        public int _durationMilliseconds = 1000;

        private void Awake()
        {
            this.gameObject.SetActive(false);
        }        
        private IEnumerator Start()
        {
            this.gameObject.SetActive(true);
            var images = GetComponentsInChildren<Image>();
            var texts = GetComponentsInChildren<Text>();

            int begin = 0;
            int end = 1;

            var deadline = DateTime.UtcNow.AddMilliseconds(_durationMilliseconds);
            for (; DateTime.UtcNow < deadline;)
            {
                // t is the fraction of time still remaining, so 250 ms into a 1000 ms fade gives t
                // = 0.75 and alpha 0.25.
                float t = Mathf.Clamp01((float)((deadline - DateTime.UtcNow).TotalMilliseconds / _durationMilliseconds));
                var a = Mathf.Lerp(begin, end, 1.0f - t);
                
                foreach (var image in images)
                {
                    var c = image.color;
                    c.a = a;
                    image.color = c;
                }

                foreach (var text in texts)
                {
                    var c = text.color;
                    c.a = a;
                    text.color = c;
                }
                yield return null;
            }

            // The loop can end before alpha reaches 1, so it is set here. With a duration of zero
            // or less the loop never runs and alpha jumps straight to 1.
            foreach (var image in images)
            {
                var c = image.color;
                c.a = end;
                image.color = c;
            }

            foreach (var text in texts)
            {
                var c = text.color;
                c.a = end;
                text.color = c;
            }
            // _next is optional and is shown only after the fade finishes.
            if (_next != null)
            {
                _next.SetActive(true);
            }
        }
    }
}
