/*
 * Keeps a scrolling list of UI entries made from a prefab and placed under a content root. Each
 * entry is stacked by its index, going up or down from the anchor. Add places each new entry at
 * the next slot. Sort places every entry again after the list is reordered. SetViewHeight sizes
 * the content to fit the entries, and on its first call after Clear it also scrolls to the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client
{
    public class ListBox : MonoBehaviour
    {
        public GameObject _contentRoot;
        public GameObject _entryPrefab;
        public ListingDirection _direction = ListingDirection.Up;
        /// <summary>
        /// Set after the first parameterless SetViewHeight scrolls to the end, so later calls keep
        /// the user's scroll position; Clear resets it.
        /// </summary>
        bool _movedToEnd;
        List<GameObject> _entries = new List<GameObject>();
        /// <summary>
        /// Lower bound for the content height, so a short list still fills the view.
        /// </summary>
        public float _minHeight;

        public IEnumerable<GameObject> All
        {
            get { return _entries; }
        }

        /// <summary>
        /// Does nothing when no prefab is set. onAdded gets the new entry's T component, or null if
        /// the prefab has none.
        /// </summary>
        public void Add<T>(Action<T> onAdded) where T : MonoBehaviour
        {
            if (_entryPrefab == null) return;
            var go = Instantiate(_entryPrefab);
            go.transform.SetParent(_contentRoot.transform, false);
            var rect = go.GetComponent<RectTransform>();
            // The offset is the existing count times the new entry's own height: with 3 entries 40
            // high, Up puts it at y=120 and Down at y=-120.
            if (_direction == ListingDirection.Up)
                rect.anchoredPosition = new Vector2(0, _entries.Count * rect.rect.height);
            else
                rect.anchoredPosition = new Vector2(0, -(_entries.Count * rect.rect.height));
            AudioManager.RegisterAllButtonClickSound(go.GetComponentsInChildren<Button>());
            _entries.Add(go);
            if (onAdded != null)
                onAdded(go.GetComponent<T>());
        }

        void Awake()
        {
            if (_contentRoot == null)
            {
                Log.Warning("{0}'s Content Root IS NULL.", name);
            }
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
            _movedToEnd = false;
        }

        public IEnumerable<T> GetAllEntries<T>()
        {
            // Lazily evaluated, so components are fetched on each enumeration; entries lacking T
            // yield null.
            return _entries.Select(t => t.GetComponent<T>());
        }

        public void MoveToEnd()
        {
            // A normalized position of 0 is the bottom of the ScrollRect, which must be on this
            // same object.
            GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
        }

        /// <summary>
        /// The remaining entries keep their positions; call Sort to close the gap.
        /// </summary>
        public void Remove(GameObject go)
        {
            Destroy(go);
            _entries.Remove(go);
        }

        public void Remove(GameObject[] gos)
        {
            foreach (var go in gos)
            {
                Remove(go);
            }
        }

        public void SetViewHeight()
        {
            SetViewHeight(_entries.Count);
            if (!_movedToEnd)
            {
                MoveToEnd();
                _movedToEnd = true;
            }
        }

        /// <summary>
        /// The height comes from the prefab, not the entries: with count 5, height 40 and
        /// _minHeight 300 it gives 300, and with count 10 it gives 400.
        /// </summary>
        public void SetViewHeight(int count)
        {
            if (_entryPrefab == null) return;
            var entryRect = _entryPrefab.GetComponent<RectTransform>();
            var height = Mathf.Max(count*entryRect.rect.height, _minHeight);
            var rect = _contentRoot.GetComponent<RectTransform>();
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }

        public void Sort()
        {
            if (_direction == ListingDirection.Up)
            {
                for (var i = 0; i < _entries.Count; i++)
                {
                    var rect = _entries[i].GetComponent<RectTransform>();
                    rect.anchoredPosition = new Vector2(0, i*rect.rect.height);
                }
            }
            else
            {
                for (var i = 0; i < _entries.Count; i++)
                {
                    var rect = _entries[i].GetComponent<RectTransform>();
                    rect.anchoredPosition = new Vector2(0, -(i * rect.rect.height));
                }
            }
        }

        /// <summary>
        /// func gets the T components in the current order and returns them in the new order; their
        /// GameObjects become the entry list before the positions are reassigned.
        /// </summary>
        public void Sort<T>(Func<T[], T[]> func) where T : MonoBehaviour
        {
            _entries = func.Invoke(_entries.Select(t => t.GetComponent<T>()).ToArray()).Select(t => t.gameObject).ToList();
            Sort();
        }

        public enum ListingDirection
        {
            Down,
            Up
        }
    }
}
