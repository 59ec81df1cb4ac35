using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    /// <summary>
    /// Shakes its object sideways while enabled; turning it off puts the object back, so turning it
    /// off and on restarts it.
    /// </summary>
    public class Shaker : MonoBehaviour
    {
        Vector3 _originalPosition;
        public float _range = 3f;

        void OnEnable()
        {
            _originalPosition = transform.position;
        }

        void OnDisable()
        {
            transform.position = _originalPosition;
        }

        void Update()
        {
            // Flips side 30 times a second.
            float x = ((int) (Time.time * 30f) % 2 == 0) ? _range : -_range;
            transform.position = _originalPosition + new Vector3(x, 0f, 0f);
        }
    }
}
