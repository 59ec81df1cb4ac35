// Stand-in for the Main scene file's workshop part: the workshop window (recipe and resource tabs) and the HUD buttons opening it.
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
        // The warehouse's resources, in the order of the recipe detail's material slots.
        static readonly ItemRoleType[] WarehouseRoles =
        {
            ItemRoleType.Coal, ItemRoleType.Wood, ItemRoleType.Iron, ItemRoleType.Stone, ItemRoleType.Fiber,
            ItemRoleType.Leather, ItemRoleType.Sulfur
        };

        static void Workshop(Transform canvas, Transform hud, List<GameObject> windows)
        {
            var window = Build.Child<WorkshopWindow>(canvas, "WorkshopWindow", w =>
            {
                var recipePage = Build.Object(w.transform, "RecipePage", active: false);
                var resourcePage = Build.Object(w.transform, "ResourcePage", active: false);
                w._toggles = new[] { Build.Child<Toggle>(w.transform, "RecipeTab"), Build.Child<Toggle>(w.transform, "ResourceTab") };
                w._toggles[0].onValueChanged.AddListener(recipePage.SetActive);
                w._toggles[1].onValueChanged.AddListener(resourcePage.SetActive);
                // The tabs' toggle group: a tab turned on turns the other off.
                w._toggles[0].onValueChanged.AddListener(on => w._toggles[1].isOn &= !on);
                // Turning the selected tab off here leaves both tabs off. A Unity ToggleGroup with
                // allowSwitchOff false would instead keep that toggle on.
                w._toggles[1].onValueChanged.AddListener(on => w._toggles[0].isOn &= !on);
                RecipeList(recipePage.transform);
                w._recipeDetail = RecipeDetail(recipePage.transform);
                ResourceList(resourcePage.transform);
            }, active: false);
            windows.Add(window.gameObject);
            Build.Add<WorkshopButton>(Build.Child<Button>(hud, "WorkshopButton").gameObject, b => b._workshopWindow = window);
            Build.Add<WarehouseButton>(Build.Child<Button>(hud, "WarehouseButton").gameObject, b => b._workshopWindow = window);
            foreach (var role in new[] { ItemRoleType.Gold, ItemRoleType.ResearchPoint })
                Build.Child<ItemQuantityUpdater>(hud, role.ToString(), u => u._itemRole = role);
        }

        static void RecipeList(Transform page)
        {
            var entry = EngineHost.CreatePrefab(() => Build.Child<RecipeEntry>(null, "RecipeEntry").gameObject);
            var scroll = Build.Child<ScrollRect>(page, "RecipeTable");
            scroll.content = Build.Object(scroll.transform, "Content").GetComponent<RectTransform>();
            Build.Add<RecipeTable>(scroll.gameObject, t => t._listBox = Build.Add<ListBox2>(scroll.gameObject, l => l._entryPrefab = entry));
        }

        static RecipeDetail RecipeDetail(Transform page)
        {
            return Build.Child<RecipeDetail>(page, "RecipeDetail", d =>
            {
                var t = d.transform;
                Build.Child<RecipeNameUpdater>(t, "Name");
                Build.Child<RecipePartNameUpdater>(t, "PartName");
                Build.Child<RecipeDemandUpdater>(t, "Demand");
                Build.Child<RecipeDemandGaugeUpdater>(t, "DemandGauge");
                Build.Child<RecipeDemandTurnoverUpdater>(t, "DemandTurnover");
                Build.Child<RecipeDurabilityUpdater>(t, "Durability");
                Build.Child<RecipeExpUpdater>(t, "Exp");
                Build.Child<RecipeExpGaugeUpdater>(t, "ExpGauge");
                Build.Child<RecipeForgingTimeUpdater>(t, "ForgingTime");
                Build.Child<RecipeSellPriceUpdater>(t, "SellPrice");
                Build.Child<ProductQuantityUpdater>(t, "ProductQuantity");
                Build.Child<RecipeMaterialsUpdater>(t, "Materials", m =>
                {
                    m._materials = WarehouseRoles.Select(r => Build.Object(m.transform, r.ToString())).ToArray();
                    m._texts = m._materials.Select(go => Build.Child<Text>(go.transform, "Quantity")).ToArray();
                });
                Build.Child<MaterialNeedsQuantityUpdater>(t, "MaterialNeeds", m =>
                {
                    m._root = Build.Object(m.transform, "Root");
                    m._backImages = Enumerable.Range(0, 3).Select(i => Build.Child<Image>(m._root.transform, "Back" + i)).ToArray();
                    m._quantityTexts = m._backImages.Select(i => Build.Child<Text>(i.transform, "Quantity")).ToArray();
                });
                Build.Child<RecipeLevelFirst>(t, "LevelFirst");
                Build.Child<RecipeLevelDown>(t, "LevelDown");
                Build.Child<RecipeLevelUp>(t, "LevelUp");
                Build.Child<RecipeLevelLast>(t, "LevelLast");
                // Learning costs research points; the price is the stage's.
                var learns = new[] { "Learn", "Learn2" }.Select(name =>
                    Build.Child<AssetButtonUpdater>(t, name, a => a._assetType = ItemRoleType.ResearchPoint).gameObject).ToArray();
                Build.Add<RecipeLearn>(learns[0]);
                Build.Add<RecipeLearn2>(learns[1]);
                foreach (var learn in learns)
                    Build.Add<LearnableRecipePriceUpdater>(learn);
                var works = new[] { Build.Child<ItemForge>(t, "Forge").gameObject, Build.Child<ItemSell>(t, "Sell").gameObject,
                    Build.Child<ItemSupply>(t, "Supply").gameObject };
                Build.Child<LearnedRecipeAdditive>(t, "LearnedAdditive", a =>
                {
                    a._offs = learns;
                    a._ons = works;
                });
            }, active: false);
        }

        static void ResourceList(Transform page)
        {
            foreach (var role in WarehouseRoles)
            {
                var row = Build.Object(page, role.ToString()).transform;
                Build.Child<ItemQuantityUpdater>(row, "Quantity", u => u._itemRole = role);
                Build.Child<GatherButton>(row, "Gather", b => b._itemRole = role);
                Build.Child<ItemConvert>(row, "Convert", b => b._itemRole = role);
            }
            Build.Child<ItemConvertQuantityUpdater>(page, "ConvertQuantity");
        }
    }
}
