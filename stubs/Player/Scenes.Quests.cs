// Stand-in for the Main scene file's quest part: the delivery tab of the home window, the durability and defence gauges of the HUD, and the lose panel's button.
using System.Linq;
using Assets.Script.Client;
using Assets.Script.Client.Alpha3;
using Assets.Script.DataType;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void Quests(Transform canvas, Transform hud, MainLoop mainLoop)
        {
            // The home window's first tab lists the deliveries; its tab toggle carries the new-delivery
            // badge, seen while another tab is open.
            var home = mainLoop._windows.Select(w => w.GetComponent<HomeWindow>()).First(w => w != null);
            var page = Build.Object(home.transform, "DeliveryPage", active: false);
            var tab = home._toggles[0];
            tab.onValueChanged.AddListener(page.SetActive);
            // The tabs' toggle group: a tab turned on turns the others off.
            foreach (var toggle in home._toggles)
                toggle.onValueChanged.AddListener(on =>
                {
                    foreach (var other in home._toggles)
                        other.isOn &= !on || other == toggle;
                });
            var badge = Build.Add<NewDeliveryImage>(tab.gameObject, n =>
            {
                n._window = page;
                n._target = Build.Object(tab.transform, "NewImage");
                n._jumper = Build.Add<Jumper>(n._target);
            });
            tab.onValueChanged.AddListener(on => { if (on) badge._target.SetActive(false); });
            var entry = EngineHost.CreatePrefab(DeliveryEntry);
            var scroll = Build.Child<ScrollRect>(page.transform, "DeliveryList");
            scroll.content = Build.Object(scroll.transform, "Content").GetComponent<RectTransform>();
            Build.Add<DeliveryListUpdater>(scroll.gameObject, u => u._listBox = Build.Add<ListBox2>(scroll.gameObject, l => l._entryPrefab = entry));
            var change = Build.Child<AssetButtonUpdater>(page.transform, "DeliveryChangeButton", a => a._assetType = ItemRoleType.Gold);
            Build.Add<DeliveryChangeButton>(change.gameObject);

            Build.Child<DurabilityGaugeUpdater>(hud, "Durability", u => u._shakedIcon = Build.Child<Shaker>(u.transform, "Icon", s => s.enabled = false));
            var gauge = Build.Child<DefenseQuestGaugeUpdater>(hud, "DefenseGauge");
            Build.Add<Jumper>(gauge.gameObject, j => j.enabled = false);
            Build.Add<DefenseQuestGaugeJumper>(gauge.gameObject);
            Build.Add<DefenseQuestIconSlider>(gauge.gameObject);
            Build.Child<DefenseQuestDamageUpdater>(hud, "DefenseDamage");
            Build.Add<DefenseQuestPointSlider>(Build.Child<DefenseQuestPointUpdater>(hud, "DefensePoint").gameObject);

            Build.Child<ResurrectionButton>(mainLoop._losePanel.transform, "ResurrectionButton",
                b => b._shopWindow = mainLoop._windows.First(t => t.GetComponent<ShopWindow>() != null));
        }

        /// <summary>
        /// Each state group's controls stand under its root, which shows or hides them.
        /// </summary>
        static GameObject DeliveryEntry()
        {
            var entry = Build.Child<DeliveryEntry>(null, "DeliveryEntry");
            var (closed, open, waiting) = (entry._closedStateGroup, entry._openStateGroup, entry._waitingStateGroup);
            Under(closed._root, closed._descriptionText);
            Under(open._root, open._descriptionText, open._fulfillButton, open._gaugeImage, open._gaugeValueText);
            Under(waiting._root, waiting._gaugeImage, waiting._gaugeValueText);
            return entry.gameObject;
        }

        static void Under(GameObject root, params Component[] controls)
        {
            foreach (var control in controls)
                control.transform.SetParent(root.transform, false);
        }
    }
}
