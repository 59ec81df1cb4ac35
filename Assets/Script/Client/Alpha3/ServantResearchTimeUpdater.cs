/*
 * Sets the required Text on this object to the research time in seconds from the game data record
 * each time OnUpdate runs; it listens for research changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Text))]
    public class ServantResearchTimeUpdater : ListenerObject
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
