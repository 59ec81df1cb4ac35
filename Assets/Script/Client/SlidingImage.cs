/*
 * Spawns a UI image that drifts up or down and fades while it lives, then removes itself.
 * CreateNew loads the prefab once and refuses a second live image with the same file name and
 * direction. It then sets the sprite and registers the component in a static list. Start captures
 * the colour and start time, and each Update moves and fades the image until it unregisters and
 * destroys itself. Timing uses TimeHelper.Now, so the fade and lifetime clock stop while
 * TimeHelper reports a pause.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client
{
    public class SlidingImage : MonoBehaviour
    {
        public enum Direction
        {
            Bottom,
            Top
        }

        /// <summary>
        /// Total lifetime in seconds; because the fade starts after one second, it covers only the
        /// last half second.
        /// </summary>
        const float DurationSeconds = 1.5f;

        /// <summary>
        /// Live images, kept to reject duplicates; an entry leaves only when its own Update
        /// destroys it.
        /// </summary>
        static readonly List<SlidingImage> _instances = new List<SlidingImage>();
        /// <summary>
        /// Loaded on the first CreateNew and reused by later calls.
        /// </summary>
        static GameObject _prefab;

        Color _beginColor;
        SlidingImage.Direction _direction;
        Color _endColor;
        string _key;
        DateTime _startTime;

        public static SlidingImage CreateNew(Vector3 pos, string imagePath, Direction dir, Transform parent)
        {
            if (_prefab == null)
                _prefab = Resources.Load<GameObject>("SlidingImage");

            // The key is only the file name, so "Icons/Gold" and "Other/Gold" both give "Gold" and
            // count as the same key.
            string key = Path.GetFileName(imagePath);

            // A duplicate returns null instead of a second image, so callers must handle null.
            if (FindByKey(key, dir) != null)
                return null;

            GameObject gameObject = UnityEngine.Object.Instantiate(_prefab);
            gameObject.transform.SetParent(parent, false);
            gameObject.transform.position = pos;

            Sprite sprite = Resources.Load<Sprite>(imagePath);
            // A missing resource falls back to a fixed sprite, so the image is never left without
            // one.
            if (sprite == null)
                sprite = Resources.Load<Sprite>("Image/Transparent");
            gameObject.GetComponent<Image>().overrideSprite = sprite;

            SlidingImage component = gameObject.GetComponent<SlidingImage>();
            component._direction = dir;
            component._key = key;
            // Registered before Start has run, so FindByKey blocks duplicates from this moment;
            // the begin colour is read on the first frame.
            _instances.Add(component);
            return component;
        }

        static SlidingImage FindByKey(string key, Direction dir)
        {
            return _instances.FirstOrDefault(t => t._key == key && t._direction == dir);
        }

        void Start()
        {
            // Read on the first frame, so a colour set between CreateNew and Start becomes the
            // starting colour.
            _beginColor = GetComponent<Image>().color;
            _endColor = new Color(_beginColor.r, _beginColor.g, _beginColor.b, 0f);
            _startTime = TimeHelper.Now;
        }

        void Update()
        {
            // Moves 0.3 units per frame, so the drift speed depends on the frame rate.
            if (_direction == Direction.Bottom)
            {
                RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
                rectTransform.position = new Vector2(rectTransform.position.x, rectTransform.position.y - 0.3f);
            }
            else if (_direction == Direction.Top)
            {
                RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
                rectTransform.position = new Vector2(rectTransform.position.x, rectTransform.position.y + 0.3f);
            }

            // Alpha stays unchanged for the first second; after that, fade runs from 0 to 0.5. For
            // example, 1.25 seconds in gives fade 0.25.
            if ((TimeHelper.Now - _startTime).TotalSeconds > 1d)
            {
                float fade = Mathf.Clamp((float) (TimeHelper.Now - _startTime).TotalSeconds, 1f, DurationSeconds) - 1f;
                GetComponent<Image>().color = Color.Lerp(_beginColor, _endColor, fade);
            }

            // Past 1.5 seconds it leaves the list before being destroyed, so the same key and
            // direction can be created again.
            if ((TimeHelper.Now - _startTime).TotalSeconds <= DurationSeconds)
                return;

            _instances.Remove(this);
            Destroy(gameObject);
        }
    }
}
