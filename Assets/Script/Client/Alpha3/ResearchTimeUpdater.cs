/*
 * Shows the research time in seconds from GameDataManager.Record as a plain number without digit
 * grouping. The Text is cached in Awake, and the value refreshes under research listening.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Text))]
    public class ResearchTimeUpdater : ListenerObject
    {
        private Text _text;

        private void Awake()
        {
            ResearchListening = true;
            _text = GetComponent<Text>();
        }

        protected override void OnUpdate()
        {
            _text.text = GameDataManager.Record.ResearchTimeSeconds.ToString();
        }
    }
}
