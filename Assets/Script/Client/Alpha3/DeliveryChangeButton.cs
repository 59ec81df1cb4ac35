/*
 * Drives the button that changes delivery quests. It is enabled only while at least one delivery
 * quest has been presented, shows the gold cost from game data, and sets the change command on
 * click.
 */
using System.Linq;
using System.Linq.Expressions;
using Assets.Script.Packets;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(AssetButtonUpdater))]
    public class DeliveryChangeButton : MonoBehaviour
    {
        void Awake()
        {
            // The condition is checked on each call, so the button follows the current list of
            // presented quests.
            GetComponent<AssetButtonUpdater>().OnCondition += () =>
                                                              {
                                                                  return CharacterManager.Me.DeliveryQuestCenter
                                                                                         .AllPresenteds.Any();
                                                              };
        }

        public void OnClick()
        {
            CharacterManager.Me.Command.DeliveryQuestChange = true;
        }

        void Start()
        {
            // The cost is read once in Start, so a later change to game data is not shown.
            GetComponent<AssetButtonUpdater>().Quantity    = GameDataManager.Record.DeliveryChangeCostAsGold;
        }
    }
}
