/*
 * Copies the stage's defense quest point text into this object's text field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Text))]
    public class DefenseQuestPointUpdater : ListenerObject
    {
        public DefenseQuestPointUpdater()
        {
        }

        void Awake()
        {
            DefenseQuestListening    = true;
            StageListening           = true;
        }

        protected override void OnUpdate()
        {
            var text     = CharacterManager.Me.StageCenter.Active.DefenseQuestPointString;
            // A blank string leaves the previous text in place rather than clearing it.
            if (!string.IsNullOrWhiteSpace(text))
            {
                GetComponent<Text>().text = text;
            }
        }
    }
}
