/*
 * Fills the attached Image to the active time machine's repair experience rate, redrawing in
 * OnUpdate after Awake turns on time machine listening.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Image))]
    public class RepairExpGaugeUpdater : ListenerObject
    {
        private void Awake()
        {
            TimeMachineListening = true;
        }

        protected override void OnUpdate()
        {
            GetComponent<Image>().fillAmount = CharacterManager.Me.TimeMachineCenter.Active.RepairExpFillRate;
        }
    }
}
