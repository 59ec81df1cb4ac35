/*
 * Spawns a named helper object that survives scene loads and waits in a coroutine until a
 * predicate holds, it is stopped, or a timeout elapses. It then runs the matching callback and
 * afterwards the finalizer. A static registry allows one awaiter per name through Create, which
 * returns null while the name is registered. Callers start Wait as a coroutine after Create.
 * Calling Stop before that destroys the object at once, while calling it during the wait sets a
 * flag so the coroutine ends through its terminate path.
 */
using Assets.Script.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Logger = Assets.Script.Core.Logger;

namespace Assets.Script.Client
{
    public class Awaiter : MonoBehaviour
    {
        /// <summary>
        /// Live awaiters looked up by GameObject name; entries leave through Stop, OnDestroy or the
        /// end of Wait.
        /// </summary>
        private static List<Awaiter> _awaiters = new List<Awaiter>();
        /// <summary>
        /// Makes OnDestroy's registry removal run once, even though Wait calls it directly and
        /// Unity calls it again on destruction.
        /// </summary>
        private bool _destroyed;
        private Logger _logger;
        private Func<bool> _predicate;
        private bool _started;
        private bool _terminated;
        private bool _timeout;
        /// <summary>
        /// Timeout in seconds of Time.time; float.MaxValue means wait with no timeout.
        /// </summary>
        private float _timeoutTime;

        public static Awaiter Create(string name, Func<bool> predicate, float timeout, IReporter reporter)
        {
            if (IsWaiting(name))
                return null;

            var resource = Resources.Load<GameObject>("Awaiter");
            var awaiterGameObject = GameObject.Instantiate(resource);
            GameObject.DontDestroyOnLoad(awaiterGameObject);
            awaiterGameObject.name = name;
            // Parented under the first Canvas found, without keeping its world position. Create
            // needs a Canvas in the scene.
            awaiterGameObject.transform.SetParent(
                GameObject.FindObjectOfType<Canvas>().transform, false);

            var awaiter = awaiterGameObject.GetComponent<Awaiter>();
            awaiter._destroyed = false;
            // The logger name combines the awaiter name and type, so "Load" gives "Load:Awaiter".
            awaiter._logger = new Logger(name + ":" + awaiter.GetType().Name, reporter);
            awaiter._predicate = predicate;
            awaiter._started = false;
            awaiter._terminated = false;
            awaiter._timeout = false;
            awaiter._timeoutTime = timeout;
            _awaiters.Add(awaiter);

            return awaiter;
        }

        public static Awaiter Find(string name)
        {
            return _awaiters.FirstOrDefault(t => t.name == name);
        }

        public static bool IsWaiting(string name)
        {
            return _awaiters.Any(t => t.name == name);
        }

        private void OnDestroy()
        {
            if (!_destroyed)
            {
                _destroyed = true;
                _awaiters.Remove(this);
            }
        }

        /// <summary>
        /// Whether or not the wait has started, the name leaves the registry at once. A new awaiter
        /// of that name can therefore be created while an old coroutine is still finishing its
        /// terminate path.
        /// </summary>
        public void Stop()
        {
            if (_started)
            {
                _terminated = true;
            }
            else
            {
                Destroy(gameObject);
            }

            _started = false;
            _awaiters.Remove(this);
        }

        public static void StopAll()
        {
            // Iterates over a copy because each Stop removes its awaiter from the list.
            foreach (var awaiter in _awaiters.ToArray())
                awaiter.Stop();
        }

        public IEnumerator Wait(Action onNext = null, Action onTerminate = null, Action onTimeout = null,
            Action onFinalize = null)
        {
            _started = true;
            var error = false;

            if (_timeoutTime == float.MaxValue)
            {
                // With no timeout, only termination or the predicate ends the wait, and
                // termination counts as an error.
                yield return new WaitUntil(() => _terminated || _predicate());
                error = _terminated;
            }
            else
            {
                var start = Time.time;
                // Keeps waiting while not terminated, the predicate is false and time remains.
                // With a timeout of 5 and a start at 10, checking ends once Time.time reaches 15.
                yield return new WaitWhile(() => !_terminated && !_predicate() &&
                                                 Time.time - start < _timeoutTime);
                // The predicate is evaluated again, so one that turns true right at the deadline
                // counts as success rather than timeout. A termination is never classed as a
                // timeout.
                _timeout = _predicate() == false && _terminated == false &&
                           Time.time - start >= _timeoutTime;
                error = _terminated || _timeout;

                if (_timeout)
                {
                    _logger.WriteNoticeLine("TIMEOUT : {0} seconds", _timeoutTime);
                }
            }

            if (!error)
            {
                if (onNext != null)
                    onNext();
            }
            else if (_timeout)
            {
                if (onTimeout != null)
                    onTimeout();
            }
            else
            {
                if (onTerminate != null)
                    onTerminate();
            }

            if (onFinalize != null)
                onFinalize();

            // Calling OnDestroy directly removes the registry entry now, not when Destroy finishes
            // later. The _destroyed flag stops Unity's own call from repeating it.
            OnDestroy();
            Destroy(gameObject);
        }
    }
}
