/*
 * Keeps a scroll list of entries made from a prefab under the ScrollRect's content, and tracks
 * them in _entries so that Clear, Remove, Sort and the enumerations all work on the same set.
 * Awake must run before Add, because Add parents each new entry to the ScrollRect that Awake
 * finds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client
{
    [RequireComponent(typeof(ScrollRect))]
    public class ListBox2 : MonoBehaviour
    {
        public GameObject _entryPrefab;
        ScrollRect _scrollRect;
        List<GameObject> _entries = new List<GameObject>();

        public IEnumerable<GameObject> All
        {
            get { return _entries; }
        }

        public void Add<T>(Action<T> onAdded) where T : MonoBehaviour
        {
            // Without a prefab, nothing is added and onAdded is not called; Awake only logs this
            // case.
            if (_entryPrefab == null) return;
            var go = Instantiate(_entryPrefab);
            go.transform.SetParent(_scrollRect.content, false);
            AudioManager.RegisterAllButtonClickSound(go.GetComponentsInChildren<Button>());
            _entries.Add(go);
            if (onAdded != null)
                onAdded(go.GetComponent<T>());
        }

        void Awake()
        {
            _scrollRect = GetComponent<ScrollRect>();
            if (_entryPrefab == null)
            {
                Log.Warning("{0}'s Entry Prefab IS NULL.", name);
            }
        }

        public void Clear()
        {
            foreach (var go in _entries)
            {
                Destroy(go);
            }
            _entries.Clear();
        }

        public IEnumerable<T> GetAllEntries<T>()
        {
            return _entries.Select(t => t.GetComponent<T>());
        }

        public void Remove(GameObject go)
        {
            Destroy(go);
            // Destroy takes effect at the end of the frame, while the entry leaves the list at
            // once.
            _entries.Remove(go);
        }

        public void Sort<T>(Func<T[], T[]> func) where T : MonoBehaviour
        {
            // The array that func returns becomes the stored order.
            _entries = func.Invoke(_entries.Select(t => t.GetComponent<T>()).ToArray()).Select(t => t.gameObject).ToList();
            // Detaching every entry and then reattaching them in list order makes each one the
            // last child in turn, so the sibling order on screen matches _entries.
            foreach (var go in _entries)
            {
                go.transform.SetParent(null);
            }
            foreach (var go in _entries)
            {
                go.transform.SetParent(_scrollRect.content);
            }
        }
    }
}
