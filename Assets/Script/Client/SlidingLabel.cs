/*
 * Gives a text label the same drifting-and-fading effect as SlidingImage, with an extra rightward
 * direction. CreateNew sets the text and direction on a fresh prefab instance and returns the
 * component. Start captures the text colour and Time.time. Update moves the label 0.3 units per
 * frame, fades it from one second onward and destroys it after 1.5 seconds. No list is kept, so
 * duplicate labels are allowed, and the timing follows Unity's scaled game clock rather than
 * TimeHelper.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client
{
    public class SlidingLabel : MonoBehaviour
    {
        public enum Direction
        {
            Bottom,
            Right,
            Top
        }

        const float Duration = 1.5f;

        Color _beginColor;
        SlidingLabel.Direction _direction;
        Color _endColor;
        float _startTime;

        public static SlidingLabel CreateNew(Vector3 pos, string text, Direction dir, Transform parent)
        {
            GameObject prefab = Resources.Load<GameObject>("SlidingLabel");
            GameObject instance = Instantiate(prefab);
            instance.transform.SetParent(parent, false);
            instance.transform.position = pos;
            instance.GetComponent<Text>().text = text;

            SlidingLabel component = instance.GetComponent<SlidingLabel>();
            component._direction = dir;
            return component;
        }

        void Start()
        {
            _beginColor = GetComponent<Text>().color;
            _endColor = new Color(_beginColor.r, _beginColor.g, _beginColor.b, 0.0f);
            // Time.time counts seconds since startup on the scaled clock, so the fade and lifetime
            // stop advancing when the time scale is zero.
            _startTime = Time.time;
        }

        void Update()
        {
            switch (_direction)
            {
                case Direction.Bottom:
                    RectTransform rectTransform1 = gameObject.GetComponent<RectTransform>();
                    rectTransform1.position = new Vector2(rectTransform1.position.x, rectTransform1.position.y - 0.3f);
                    break;
                case Direction.Right:
                    RectTransform rectTransform2 = gameObject.GetComponent<RectTransform>();
                    rectTransform2.position = new Vector2(rectTransform2.position.x + 0.3f, rectTransform2.position.y);
                    break;
                case Direction.Top:
                    RectTransform rectTransform3 = gameObject.GetComponent<RectTransform>();
                    rectTransform3.position = new Vector2(rectTransform3.position.x, rectTransform3.position.y + 0.3f);
                    break;
            }

            if (Time.time - _startTime > 1.0)
            {
                // Example: 1.4 seconds in, fade is 0.4 and alpha is 60 percent of its start; at
                // most fade reaches 0.5, half the start alpha.
                float fade = Mathf.Clamp(Time.time - _startTime, 1f, Duration) - 1f;
                GetComponent<Text>().color = Color.Lerp(_beginColor, _endColor, fade);
            }

            // Destroyed once the elapsed time exceeds Duration; nothing else keeps a reference.
            if (Time.time - _startTime <= Duration)
                return;

            Destroy(gameObject);
        }
    }
}
