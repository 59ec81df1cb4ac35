/*
 * Copies the active time machine's repair experience string into the attached Text in OnUpdate,
 * with time machine listening turned on in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Text))]
    public class RepairExpUpdater : ListenerObject
    {
        private void Awake()
        {
            TimeMachineListening = true;
        }

        protected override void OnUpdate()
        {
            GetComponent<Text>().text = CharacterManager.Me.TimeMachineCenter.Active.RepairExpString;
        }
    }
}
