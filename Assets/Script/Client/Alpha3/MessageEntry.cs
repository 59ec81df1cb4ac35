/*
 * Holds the three Text fields of a message row, written through set-only properties. It also
 * provides a helper that splits a message into the lines a given Text would wrap it into.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class MessageEntry : MonoBehaviour
    {
        public Text _messageText;
        public Text _nameText;
        public Text _timeText;

        public string Message
        {
            set
            {
                _messageText.text = value;
            }
        }

        public string TalkerName
        {
            set
            {
                _nameText.text = value;
            }
        }

        public string Time
        {
            set
            {
                _timeText.text = value;
            }
        }

        // テキストを表示行ごとに分割して配列で返す
        public static string[] SplitMessageByLength(Text text, string message)
        {
            // The settings use the Text's current rect size, so the split matches the width it has
            // at call time.
            var selfsettings = text.GetGenerationSettings(text.GetComponent<RectTransform>().rect.size);
            if (!text.cachedTextGeneratorForLayout.Populate(message, selfsettings))
            {
                // A failed populate is only logged; the lines are still read from the generator.
                Log.WriteLine("FAILED TO POPULATE!?");
            }

            var linfos = text.cachedTextGeneratorForLayout.lines.ToArray();
            var messages = new List<string>();
            for (var i = 0; i < linfos.Length; i++)
            {
                // Each line runs from its start index up to the next line's start, and the last
                // line runs to the end: for "abcdefgh" with lines starting at 0 and 5, the result
                // is "abcde" and "fgh".
                if (i + 1 < linfos.Length)
                    messages.Add(message.Substring(linfos[i].startCharIdx, linfos[i + 1].startCharIdx - linfos[i].startCharIdx));
                else
                    messages.Add(message.Substring(linfos[i].startCharIdx));
            }

            return messages.ToArray();
        }
    }
}
