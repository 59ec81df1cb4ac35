// Stand-in for the Main scene file's research and repair part: the home window's repair and research tabs, and the HUD's time-machine gauge.
using System.Collections.Generic;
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
        /// <summary>
        /// Tab 1 of the home window holds the repair orders, tab 2 the research and the talents.
        /// </summary>
        static void Research(Transform hud, List<GameObject> windows)
        {
            var home = windows.Select(w => w.GetComponent<HomeWindow>()).First(w => w != null);
            // The tabs' toggle group: a tab turned on turns the others off.
            foreach (var toggle in home._toggles)
                toggle.onValueChanged.AddListener(on => { foreach (var other in home._toggles.Where(t => t != toggle)) other.isOn &= !on; });

            var repair = Build.Object(home.transform, "RepairPage", active: false).transform;
            home._toggles[1].onValueChanged.AddListener(repair.gameObject.SetActive);
            Build.Child<RepairGradeNameUpdater>(repair, "GradeName");
            Build.Child<RepairExpGaugeUpdater>(repair, "ExpGauge");
            Build.Child<RepairExpUpdater>(repair, "Exp");
            Build.Child<RepairReinforceButton>(repair, "Reinforce");
            var repairEntry = EngineHost.CreatePrefab(() => Build.Child<RepairEntry>(null, "RepairEntry").gameObject);
            Build.Add<RepairListUpdater>(List(repair, "RepairList", repairEntry).gameObject, u => u._listBox = u.GetComponent<ListBox2>());

            var research = Build.Object(home.transform, "ResearchPage", active: false).transform;
            home._toggles[2].onValueChanged.AddListener(research.gameObject.SetActive);
            Build.Child<ItemResearch>(research, "Research");
            Build.Child<ResearchCostUpdater>(research, "Cost");
            Build.Child<ResearchTimeUpdater>(research, "Time");
            var talentEntry = EngineHost.CreatePrefab(() => Build.Child<TalentEntry>(null, "TalentEntry", e =>
            {
                // Opening costs research points, upgrading gold, on either button; only the second
                // button's price is set by the code, so each pair is one button.
                AssetButtonUpdater Button(string name, ItemRoleType role) =>
                    Build.Child<AssetButtonUpdater>(e.transform, name, b => b._assetType = role);
                e._openButton = e._openButton2 = Button("OpenButton2", ItemRoleType.ResearchPoint);
                e._upgradeButton = e._upgradeButton2 = Button("UpgradeButton2", ItemRoleType.Gold);
            }).gameObject);
            Build.Add<TalentListUpdater>(List(research, "TalentList", talentEntry).gameObject, u => u._listBox = u.GetComponent<ListBox2>());

            Build.Child<TimeMachineGaugeUpdater>(hud, "TimeMachineGauge");
        }

        static ListBox2 List(Transform page, string name, GameObject entry)
        {
            var scroll = Build.Child<ScrollRect>(page, name);
            scroll.content = Build.Object(scroll.transform, "Content").GetComponent<RectTransform>();
            return Build.Add<ListBox2>(scroll.gameObject, l => l._entryPrefab = entry);
        }
    }
}
