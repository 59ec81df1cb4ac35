using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    /// <summary>
    /// Makes its object hop up and land over _playTime seconds, again and again while enabled.
    /// </summary>
    public class Jumper : MonoBehaviour
    {
        int _count;
        public float _height = 10f;
        Vector3 _originalPosition;
        public float _playTime = 0.4f;
        float _startTime;

        /// <summary>
        /// Hops left before it turns itself off; 0 (the default) hops until disabled.
        /// </summary>
        public int Count
        {
            set { _count = value; }
        }

        void OnEnable()
        {
            _originalPosition = transform.position;
            _startTime = Time.time;
        }

        void OnDisable()
        {
            transform.position = _originalPosition;
        }

        void Update()
        {
            float t = (Time.time - _startTime) / _playTime;
            if (t >= 1f)
            {
                _startTime = Time.time;
                t = 0f;
                if (_count > 0 && --_count == 0)
                {
                    enabled = false;
                    return;
                }
            }
            // A parabola: 0 at both ends of the hop, _height at its middle.
            transform.position = _originalPosition + new Vector3(0f, _height * 4f * t * (1f - t), 0f);
        }
    }
}
