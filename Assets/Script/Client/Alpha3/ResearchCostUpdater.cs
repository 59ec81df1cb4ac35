/*
 * Shows the research gold cost from GameDataManager.Record in N0 format, e.g. 1500 as "1,500". The
 * Text is cached in Awake, and the value refreshes under research listening.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Text))]
    public class ResearchCostUpdater : ListenerObject
    {
        private Text _text;

        private void Awake()
        {
            ResearchListening = true;
            _text = GetComponent<Text>();
        }

        protected override void OnUpdate()
        {
            _text.text = GameDataManager.Record.ResearchCostAsGold.ToString("N0");
        }
    }
}
