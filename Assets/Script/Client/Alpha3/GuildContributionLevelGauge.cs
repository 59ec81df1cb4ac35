/*
 * Sets the image fill to the character's guild level gauge, clamped to 0..1, on each character
 * update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Image))]
    public class GuildContributionLevelGauge : ListenerObject
    {
        private void Awake()
        {
            CharacterListening = true;
        }

        protected override void OnUpdate()
        {
            GetComponent<Image>().fillAmount = Mathf.Clamp01(CharacterManager.Me.Record.GuildLevelGauge);
        }
    }
}
