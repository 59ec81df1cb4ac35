/*
 * Writes entry 5 of ServantSlotOpenCostsAsGold into the Quantity of the required
 * AssetButtonUpdater each time OnUpdate runs; it listens for recipe and research changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(AssetButtonUpdater))]
    public class ServantSlotOpenCostUpdater6 : ListenerObject
    {
        private void Awake()
        {
            RecipeListening = true;
            ResearchListening = true;
        }

        protected override void OnUpdate()
        {
            GetComponent<AssetButtonUpdater>().Quantity = GameDataManager.Record.ServantSlotOpenCostsAsGold[5];
        }
    }
}
