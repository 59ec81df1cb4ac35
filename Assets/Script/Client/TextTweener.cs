/*
 * Plays a short pop on a Text. Each time the component is enabled, the font size shrinks from
 * twice its original size back to the original over _playTime seconds. The component then disables
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client
{
    [RequireComponent(typeof(Text))]
    public class TextTweener : MonoBehaviour
    {
        int _originalSize;
        public float _playTime = 0.2f;
        float _startTime;

        void Awake()
        {
            _originalSize = GetComponent<Text>().fontSize;
            // Starts disabled, so the effect runs only when something enables the component.
            enabled = false;
        }

        void OnEnable()
        {
            _startTime = Time.time;
        }

        void Update()
        {
            float clamped = Mathf.Clamp((Time.time - _startTime) / _playTime, 0f, 1f);
            // Example: original size 20 and _playTime 0.2, at 0.1 seconds, give 0.5 and a size of
            // 30; the int cast truncates sizes in between.
            GetComponent<Text>().fontSize = (int) Mathf.Lerp(_originalSize * 2, _originalSize, clamped);
            if (clamped < 1f)
                return;
            
            enabled = false;
        }
    }
}
