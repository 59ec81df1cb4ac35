using System;
using UnityEngine;

namespace Assets.Script.Client
{
    /// <summary>
    /// On a sound's prefab: removes the sound object once its clip has played. A length of 0
    /// (looping music) never ends; AudioManager stops it.
    /// </summary>
    public class AudioDestroyer : MonoBehaviour
    {
        public float _length;

        public event Action OnEnd;

        private void End()
        {
            Destroy(gameObject);
            OnEnd?.Invoke();
        }

        private void Start()
        {
            if (_length > 0)
                Invoke(nameof(End), _length);
        }
    }
}
