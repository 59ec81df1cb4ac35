// Stand-in for the Main scene file: the shop, the settings toggle of the pause panel, and the help pages with their tips.
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Client;
using Assets.Script.Client.Alpha3;
using Assets.Script.Client.Title;
using Assets.Script.DataType;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// The shop and help windows are opened by buttons wired to their SetActive
        /// (call Canvas/ShopWindow GameObject.SetActive true). Goes after Pause, whose panel it fills.
        /// </summary>
        static void ShopAndHelp(Transform canvas, List<GameObject> windows)
        {
            var entryPrefab = EngineHost.CreatePrefab(() => Build.Child<GoodsEntry>(null, "GoodsEntry", e =>
                e._buyButton2 = Build.Add<AssetButtonUpdater>(Build.Object(e.transform, "BuyButton2"), b => b._assetType = ItemRoleType.Cash)).gameObject);
            var shop = Build.Child<ShopWindow>(canvas, "ShopWindow", active: false);
            for (var page = 1; page <= 2; page++)
                Build.Child<GoodsTab>(shop.transform, "Page" + page, t =>
                {
                    t._pageNumber = page;
                    var scroll = Build.Child<ScrollRect>(t.transform, "ListBox");
                    scroll.content = (RectTransform)Build.Object(scroll.transform, "Content").transform;
                    t._listBox = Build.Add<ListBox2>(scroll.gameObject, l => l._entryPrefab = entryPrefab);
                });
            windows.Add(shop.gameObject);

            var pause = windows.Single(w => w.GetComponent<PausePanel>() != null);
            var toggle = Build.Child<Toggle>(pause.transform, "FxSoundToggle");
            toggle.onValueChanged.AddListener(Build.Add<FxSoundToggle>(toggle.gameObject).OnValueChanged);

            // Swiping a page brings in the next one, round the three.
            var help = Build.Object(canvas, "HelpWindow", active: false);
            var pages = Enumerable.Range(1, 3).Select(i => Build.Object(help.transform, "Page" + i, i == 1)).ToArray();
            for (var i = 0; i < pages.Length; i++)
            {
                Build.Child<Text>(pages[i].transform, "Text").text = $"Help {i + 1}/3";
                Build.Add<Slider>(pages[i], s =>
                {
                    s._pageNumber = i + 1;
                    s._nextTarget = pages[(i + 1) % pages.Length];
                    s._previousTarget = pages[(i + pages.Length - 1) % pages.Length];
                });
            }
            Build.Child<Page>(help.transform, "PageIcons", p =>
                p._pageIconImages = Enumerable.Range(0, 3).Select(i => Build.Child<Image>(p.transform, "Icon")).ToArray());
            Build.Child<ExplainButton>(help.transform, "TipButton", b =>
            {
                b._description = "Swipe a page to read the next one.";
                var shining = Build.Child<Text>(b.transform, "Shining");
                shining.text = "!";
                Build.Add<ExplainShiningAnimation>(shining.gameObject, s => s._key = "help");
            });
            var emphasis = Build.Child<Text>(help.transform, "Emphasis");
            emphasis.text = "New";
            Build.Add<EmphasisAnimation>(emphasis.gameObject, a => a._key = "helpnew");
            windows.Add(help);
        }
    }
}
