/*
 * Spawns sound prefabs loaded from Resources and tracks every spawned instance in one static list.
 * Each instance is named after its resource path, with slashes turned into underscores, so it can
 * be found again by path. An effect replaces any tracked copy of the same path, and music starts
 * only when no copy is tracked. Stop and StopAll destroy tracked instances, and helpers attach the
 * click effect to buttons and toggles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client
{
    public static class AudioManager
    {
        /// <summary>
        /// Instances carrying an AudioDestroyer remove themselves through its OnEnd. The others
        /// stay until Stop or StopAll, and lookups skip entries whose objects are already
        /// destroyed.
        /// </summary>
        private static List<GameObject> _audioObjects = new List<GameObject>();

        public static GameObject[] FindAllByPath(string path)
        {
            // Uses the same renaming as Play, so "AudioSource/Win" matches objects named
            // "AudioSource_Win".
            var name = path.Replace("/", "_");
            return _audioObjects.Where(t => t != null && t.name == name).ToArray();
        }

        private static void Play(string path, bool music)
        {
            var audioResource = Resources.Load<GameObject>(path);
            // A missing resource is logged and nothing is spawned or tracked.
            if (audioResource == null)
            {
                Log.Exception("NOT EXISTS : {0}", path);
                return;
            }
            var audioObject = GameObject.Instantiate(audioResource);
            audioObject.name = path.Replace("/", "_");

            var destroyer = audioObject.GetComponent<AudioDestroyer>();
            if (destroyer != null)
                destroyer.OnEnd += () => _audioObjects.Remove(audioObject);

            _audioObjects.Add(audioObject);
        }

        public static void PlayClickSound()
        {
            PlayFx("AudioSource/Button1");
        }

        public static void PlayFx(string path)
        {
            if (Configuration.FxSound)
            {
                // Stopping first replaces a tracked instance of the same effect rather than
                // layering a second copy over it.
                Stop(path);
                Play(path, false);
            }
        }

        public static void PlayMusic(string path)
        {
            // A tracked instance of the same path blocks a restart, so calling this again while
            // the track plays changes nothing.
            if (Configuration.Music && !FindAllByPath(path).Any())
                Play(path, true);
        }

        public static void RegisterAllButtonClickSound()
        {
            // Listeners are added on each call, so registering the same buttons twice plays the
            // click sound twice per press.
            foreach (var e in ObjectExtends.Gets<Button>(true).ToArray()) e.onClick.AddListener(PlayClickSound);

            foreach (var e in ObjectExtends.Gets<Toggle>(true).ToArray()) e.onValueChanged.AddListener(isOn => PlayClickSound());
        }

        public static void RegisterAllButtonClickSound(IEnumerable<Button> buttons)
        {
            foreach (var e in buttons) e.onClick.AddListener(PlayClickSound);
        }

        public static void RegisterAllToggleClickSound(IEnumerable<Toggle> toggles)
        {
            foreach (var e in toggles) e.onValueChanged.AddListener(isOn => PlayClickSound());
        }

        public static void Stop(string path)
        {
            foreach (var e in FindAllByPath(path))
            {
                // Destroy completes only later in the frame, so the list entry is removed right
                // away to keep lookups in this frame from finding the instance.
                GameObject.Destroy(e);
                _audioObjects.Remove(e);
            }
        }

        public static void StopAll()
        {
            foreach (var t in _audioObjects)
                if (t != null)
                    GameObject.Destroy(t);

            // Clears every entry, including the ones already destroyed elsewhere.
            _audioObjects.Clear();
        }
    }
}
