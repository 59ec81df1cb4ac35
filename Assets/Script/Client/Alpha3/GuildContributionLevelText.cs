/*
 * Shows the character record's guild level string on a Text, refreshed on each character update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Text))]
    public class GuildContributionLevelText : ListenerObject
    {
        private void Awake()
        {
            CharacterListening = true;
        }

        protected override void OnUpdate()
        {
            GetComponent<Text>().text = CharacterManager.Me.Record.GuildLevelString;
        }
    }
}
