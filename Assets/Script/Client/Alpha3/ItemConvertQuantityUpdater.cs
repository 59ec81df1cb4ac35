/*
 * On each update, writes the active stage's convert result quantity into the attached Text.
 */
namespace Assets.Script.Client.Alpha3 
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Text))]
    public class ItemConvertQuantityUpdater : ListenerObject
    {
        void Awake()
        {
            ResearchListening = true;
        }

        protected override void OnUpdate()
        {
            var stage = CharacterManager.Me.StageCenter.Active;
            GetComponent<Text>().text = $"{stage.Record.ConvertResultQuantity}";
        }
    }
}
