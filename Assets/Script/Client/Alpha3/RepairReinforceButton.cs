/*
 * Button that requests a repair grade-up by setting Command.RepairGradeUp when clicked.
 */
using Assets.Script.Client.Alpha3;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Button))]
    public class RepairReinforceButton : ListenerObject
    {
        private void Awake()
        {
            TimeMachineListening = true;
        }

        public void OnClick()
        {
            CharacterManager.Me.Command.RepairGradeUp = true;
        }

        protected override void OnUpdate()
        {
            // Enabled only while the active time machine is below its maximum repair grade and its
            // repair experience fill rate has reached 1.
            GetComponent<Button>().interactable =
                !CharacterManager.Me.TimeMachineCenter.Active.MaxRepairGrade &&
                CharacterManager.Me.TimeMachineCenter.Active.RepairExpFillRate >= 1;
        }
    }
}
