/*
 * Writes the active time machine's repair grade into the attached Text through the localized
 * "$c_repairgradename" format string, refreshing in OnUpdate under time machine listening.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Text))]
    public class RepairGradeNameUpdater : ListenerObject
    {
        private void Awake()
        {
            TimeMachineListening = true;
        }

        protected override void OnUpdate()
        {
            GetComponent<Text>().text = string.Format(LocaleStringManager.Table["$c_repairgradename"],
                CharacterManager.Me.TimeMachineCenter.Active.Record.RepairGrade);
        }
    }
}
