// Stand-in for the Main scene file's servant part: the servant slots of each role, their slot and lock windows, and the card prefab.
using System;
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
        // The cost labels of the lock windows' open buttons, by slot (item) number.
        static readonly Type[] OpenCosts =
        {
            null, null, typeof(ServantSlotOpenCostUpdater2), typeof(ServantSlotOpenCostUpdater3), typeof(ServantSlotOpenCostUpdater4),
            typeof(ServantSlotOpenCostUpdater5), typeof(ServantSlotOpenCostUpdater6), typeof(ServantSlotOpenCostUpdater7),
            typeof(ServantSlotOpenCostUpdater8)
        };

        /// <summary>
        /// Product slots under the recipe detail, wood (resource) and iron (convert) slots under the
        /// warehouse's rows, research slots in the home window; then the eight windows.
        /// </summary>
        static void Servants(Transform canvas, List<GameObject> windows)
        {
            var home = windows.Select(w => w.GetComponent<HomeWindow>()).First(w => w != null);
            var workshop = windows.Select(w => w.GetComponent<WorkshopWindow>()).First(w => w != null);
            var resources = Child(workshop.gameObject, "ResourcePage");
            Slots(workshop._recipeDetail.transform, "Servants", 8, new ServantEntity.Flag { _product = true }, default);
            var wood = Child(resources.gameObject, "Wood");
            Slots(wood, "Servants", 6, new ServantEntity.Flag { _resource = true }, ItemRoleType.Wood);
            Build.Child<ResourceEntityWorkingGaugeUpdater>(wood, "WorkingGauge", g =>
            {
                g._itemKey = "wood";
                g._servantRole = ServantRoleType.ResourceItem;
            });
            Slots(Child(resources.gameObject, "Iron"), "ConvertServants", 3, new ServantEntity.Flag { _convert = true }, ItemRoleType.Iron);
            var research = Slots(home.transform, "ResearchServants", 6, new ServantEntity.Flag { _research = true }, default);
            Build.Child<ResearchGaugeUpdater>(research, "ResearchGauge");
            Build.Child<ServantResearchTimeUpdater>(research, "ResearchTime");

            var card = EngineHost.CreatePrefab(() => Card(null, "ServantCard").gameObject);
            SlotWindow<ConvertServantSlotInfoWindow>(canvas, windows, card);
            SlotWindow<ProductServantSlotInfoWindow>(canvas, windows, card);
            SlotWindow<ResearchServantSlotInfoWindow>(canvas, windows, card);
            SlotWindow<ResourceServantSlotInfoWindow>(canvas, windows, card);
            LockWindow<ConvertServantLockInfoWindow>(canvas, windows, home, 2, 3);
            LockWindow<ProductServantLockInfoWindow>(canvas, windows, home, 1, 8);
            LockWindow<ResearchServantLockInfoWindow>(canvas, windows, home, 2, 6);
            LockWindow<ResourceServantLockInfoWindow>(canvas, windows, home, 2, 6);
        }

        static Transform Child(GameObject parent, string name) => EngineHost.GetChildren(parent).First(t => t.name == name).transform;

        static void Set(object target, string field, object value) => target.GetType().GetField(field).SetValue(target, value);

        /// <summary>
        /// A row of slots Slot[0..count-1]: each shows one of its empty, lock and working groups.
        /// </summary>
        static Transform Slots(Transform parent, string name, int count, ServantEntity.Flag role, ItemRoleType resource)
        {
            var row = Build.Object(parent, name).transform;
            for (var i = 0; i < count; i++)
            {
                var index = i;
                Build.Child<ServantEntity>(row, "Slot", e =>
                {
                    e._role = role;
                    e._resource = resource;
                    e._index = index;
                    // A drag copies the slot's own image.
                    Build.Add<Image>(e.gameObject);
                    var working = Build.Object(e.transform, "Working").transform;
                    e._mainButtonImage = Build.Add<Image>(Build.Child<Button>(working, "MainButton").gameObject);
                    e._iconImage = Build.Child<Image>(working, "Icon");
                    e._gaugeImage = Build.Child<Image>(working, "Gauge");
                    e._pauseButton = Build.Child<Button>(working, "PauseButton");
                    e._resumeButton = Build.Child<Button>(working, "ResumeButton");
                    e._forWorking = new[] { working.gameObject };
                    e._forEmpty = new[] { Build.Child<Button>(e.transform, "EmptyButton").gameObject };
                    e._forLock = new[] { Build.Child<Button>(e.transform, "LockButton").gameObject };
                    e._goldLackNoticeButton = Build.Child<Button>(e.transform, "GoldLackNoticeButton").gameObject;
                    e._stockLackNoticeButton = Build.Child<Button>(e.transform, "StockLackNoticeButton").gameObject;
                });
            }
            return row;
        }

        static ServantCard Card(Transform parent, string name) => Build.Child<ServantCard>(parent, name, c =>
        {
            c._hireButton = Build.Child<AssetButtonUpdater>(c.transform, "HireButton", a => a._assetType = ItemRoleType.Gold);
            c._playButton = Build.Child<Button>(c.transform, "PlayButton");
            c._playButtonGaugeImage = Build.Child<Image>(c._playButton.transform, "Gauge");
            c._playButtonIconImage1 = Build.Child<Image>(c._playButton.transform, "PauseIcon");
            c._playButtonIconImage2 = Build.Child<Image>(c._playButton.transform, "ResumeIcon");
            c._playButtonText = Build.Child<Text>(c._playButton.transform, "Text");
        });

        /// <summary>
        /// The two upgrade buttons show the one cost that the server charges for either.
        /// </summary>
        static void SlotWindow<T>(Transform canvas, List<GameObject> windows, GameObject card) where T : Component
        {
            windows.Add(Build.Child<T>(canvas, typeof(T).Name, w =>
            {
                var scroll = Build.Child<ScrollRect>(w.transform, "CandidateListBox");
                scroll.content = Build.Object(scroll.transform, "Content").GetComponent<RectTransform>();
                Set(w, "_candidateListBox", Build.Add<ListBox2>(scroll.gameObject, l => l._entryPrefab = card));
                Set(w, "_activeServantCard", Card(w.transform, "ActiveServantCard"));
                Set(w, "_slotUpgradeButton", Build.Child<AssetButtonUpdater>(w.transform, "SlotUpgradeButton", a => a._assetType = ItemRoleType.ResearchPoint));
                Set(w, "_slotUpgradeButton2", Build.Child<AssetButtonUpdater>(w.transform, "SlotUpgradeButton2", a => a._assetType = ItemRoleType.ResearchPoint));
            }, active: false).gameObject);
        }

        /// <summary>
        /// Items first..last, each with its lock and unlock images and, from item 2, two open buttons
        /// paying the slot's open cost in gold.
        /// </summary>
        static void LockWindow<T>(Transform canvas, List<GameObject> windows, HomeWindow home, int first, int last) where T : Component
        {
            windows.Add(Build.Child<T>(canvas, typeof(T).Name, w =>
            {
                Set(w, "_homeWindow", home);
                for (var n = first; n <= last; n++)
                {
                    var item = Build.Object(w.transform, "Item" + n).transform;
                    var field = typeof(T).GetField($"_item{n}State");
                    var state = Activator.CreateInstance(field.FieldType);
                    Set(state, "_lockImage", Build.Child<Image>(item, "LockImage"));
                    Set(state, "_unlockImage", Build.Child<Image>(item, "UnlockImage"));
                    if (n > 1)
                        foreach (var name in new[] { "Button", "Button2" })
                        {
                            var button = Build.Child<AssetButtonUpdater>(item, name, a => a._assetType = ItemRoleType.Gold);
                            typeof(Build).GetMethod(nameof(Build.Add)).MakeGenericMethod(OpenCosts[n]).Invoke(null, new object[] { button.gameObject, null });
                            Set(state, "_" + name.ToLowerInvariant(), button.GetComponent<Button>());
                        }
                    field.SetValue(w, state);
                }
            }, active: false).gameObject);
        }
    }
}
