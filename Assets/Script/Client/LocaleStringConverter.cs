/*
 * Swaps the text of every UI Text component whose text starts with "$" for the matching string in
 * LocaleStringManager.Table. The original keys are remembered by instance ID, so a later
 * initialization can translate them again.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client
{
    public class LocaleStringConverter : MonoBehaviour
    {
        public bool _showKey;
        /// <summary>
        /// Maps a Text instance ID to its original "$" key, which is lost once the text is
        /// overwritten.
        /// </summary>
        System.Collections.Generic.Dictionary<int, string> _texts = new System.Collections.Generic.Dictionary<int, string>();

        void Awake()
        {
            LocaleStringManager.OnInitialized += LocaleStringManager_OnInitialized;
        }

        void LocaleStringManager_OnInitialized()
        {
            // On later runs, known components are translated again from their stored key, and
            // newly found "$" texts are recorded and translated.
            if (_texts.Count > 0)
            {
                var components = ObjectExtends.Gets<Text>(true);
                foreach (var text in components)
                {
                    if (_texts.ContainsKey(text.GetInstanceID()))
                    {
                        text.text = LocaleStringManager.Table[_texts[text.GetInstanceID()]];
                    }
                    else if (text.text.StartsWith("$"))
                    {
                        _texts.Add(text.GetInstanceID(), text.text);
                        text.text = LocaleStringManager.Table[text.text];
                    }
                }
            }
            else
            {
                var components = ObjectExtends.Gets<Text>(true);
                // First run: snapshots every text, then drops the entries that are not keys.
                _texts = components.ToDictionary(t => t.GetInstanceID(), t => t.text);
                foreach (var text in components)
                {
                    if (text.text.StartsWith("$"))
                    {
                        text.text = LocaleStringManager.Table[text.text];
                    }
                    else
                    {
                        _texts.Remove(text.GetInstanceID());
                    }
                }
            }
        }

        void OnDestroy()
        {
            LocaleStringManager.OnInitialized -= LocaleStringManager_OnInitialized;
        }

        void Start()
        {
            // Covers the case where the manager finished initializing before this handler was
            // subscribed.
            if (LocaleStringManager.Ready)
            {
                LocaleStringManager_OnInitialized();
            }
        }
    }
}
