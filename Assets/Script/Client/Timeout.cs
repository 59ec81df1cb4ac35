/*
 * Destroys its GameObject _time seconds after Start and raises OnTimeout just before doing so.
 */
using System;
using UnityEngine;

namespace Assets.Script.Client
{
    public class Timeout : MonoBehaviour
    {
        public float _time;
        
        void DestroySelf()
        {
            if (OnTimeout != null)
                OnTimeout();

            Destroy(gameObject);
        }

        void Start()
        {
            // Invoke waits on Unity's scaled time, so handlers must subscribe before the delay
            // runs out.
            Invoke(nameof(DestroySelf), _time);
        }

        public event Action OnTimeout;
    }
}
