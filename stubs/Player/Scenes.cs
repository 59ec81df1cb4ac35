// Stand-in for the scene files (Title, Main) and the prefabs under Resources: what the editor would have built.
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Client;
using Assets.Script.Client.Alpha3;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Scene builders by build index and prefab builders by Resources path. The Main scene is built
    /// one screen area per method; windows go into MainLoop._windows in the order added.
    /// </summary>
    public static partial class Scenes
    {
        // Sounds that end by themselves; music loops until AudioManager stops it.
        static readonly string[] FxSounds =
        {
            "Button1", "Alarm1", "Alarm3", "Alarm4", "Error1", "Lose", "Resurrection", "Win", "Victory",
            "SlotUpgrade", "SlotMove", "TimeMachine"
        };

        static readonly string[] Music = { "Title", "Main", "MarketAmbient", "Market3", "Combat", "CombatSfx" };

        public static void Register()
        {
            EngineHost.RegisterScene(0, TitleScene);
            EngineHost.RegisterScene(1, MainScene);
            RegisterPrefabs();
        }

        static void MainScene()
        {
            var canvas = Build.Child<Canvas>(null, "Canvas").transform;
            var hud = Build.Object(canvas, "Hud").transform;
            var windows = new List<GameObject>();
            Hud(hud);
            Home(canvas, windows);
            Research(hud, windows);
            Workshop(canvas, hud, windows);
            Servants(canvas, windows);
            Chat(canvas, hud, windows);
            Notice(canvas, windows);
            Pause(canvas, hud, windows);
            Guild(canvas, hud, windows);
            ShopAndHelp(canvas, windows);
            var mainLoop = Build.Child<MainLoop>(null, "MainLoop", m =>
            {
                m._windows = windows.ToArray();
                m._characterActionObject = Build.Child<CharacterActionObject>(canvas, "CharacterActionObject", active: false);
                m._losePanel = Build.Child<LosePanel>(canvas, "LosePanel", active: false);
                m._winPanel = Build.Child<WinPanel>(canvas, "WinPanel", p => Build.Child<Text>(p.transform, "Text").text = "$win", active: false);
            });
            Build.Add<BgmPlayer>(mainLoop.gameObject);
            Quests(canvas, hud, mainLoop);
            Build.Child<PacketManagerChecker>(null, "PacketManagerChecker");
            Build.Child<LocaleStringConverter>(null, "LocaleStringConverter");
        }

        static void Hud(Transform hud)
        {
            var name = Build.Child<Text>(hud, "CharacterName");
            Build.Add<CharacterNameUpdater>(name.gameObject, u => u._text = name);
            Build.Child<BuffStatus>(hud, "BuffStatus");
            Build.Child<DebuffStatus>(hud, "DebuffStatus");
            Build.Add<MainButton>(Build.Child<Button>(hud, "MainButton").gameObject);
        }

        static void Home(Transform canvas, List<GameObject> windows)
        {
            var home = Build.Child<HomeWindow>(canvas, "HomeWindow", w =>
                w._toggles = Enumerable.Range(0, 3).Select(i => Build.Child<Toggle>(w.transform, "Tab" + i)).ToArray(),
                active: false);
            windows.Add(home.gameObject);
        }

        static void Chat(Transform canvas, Transform hud, List<GameObject> windows)
        {
            var entryPrefab = EngineHost.CreatePrefab(() => ChatEntry(null, "MessageEntry").gameObject);
            var chat = Build.Child<ChatWindow>(canvas, "ChatWindow", w =>
            {
                w._listBox = Build.Add<ListBox>(Build.Child<ScrollRect>(w.transform, "ListBox").gameObject,
                    l => l._entryPrefab = entryPrefab);
                w._dummy = ChatEntry(w.transform, "Dummy");
                w._dummy.gameObject.SetActive(false);
                // The InputField whose end-edit calls ChatWindow.OnInputEnd.
                Build.Child<InputField>(w.transform, "Input");
            }, active: false);
            windows.Add(chat.gameObject);
            Build.Add<ChatLine>(Build.Child<Button>(hud, "ChatLine").gameObject, c =>
            {
                c._chatWindow = chat;
                c._messageEntry = ChatEntry(c.transform, "MessageEntry");
            });
        }

        /// <summary>
        /// A chat line; its message text is wide enough for about 57 characters.
        /// </summary>
        static MessageEntry ChatEntry(Transform parent, string name)
        {
            var entry = Build.Child<MessageEntry>(parent, name);
            entry._messageText.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 30);
            return entry;
        }

        static void Notice(Transform canvas, List<GameObject> windows)
        {
            windows.Add(Build.Child<NoticeBoxPanel>(canvas, "NoticeBoxPanel", active: false).gameObject);
        }

        static void Pause(Transform canvas, Transform hud, List<GameObject> windows)
        {
            Build.Add<PauseButton>(Build.Child<Button>(hud, "PauseButton").gameObject);
            var panel = Build.Child<PausePanel>(canvas, "PausePanel", p =>
                p._button = Build.Add<ResumeButton>(Build.Child<Button>(p.transform, "ResumeButton").gameObject)
                    .GetComponent<Button>(), active: false);
            windows.Add(panel.gameObject);
        }

        static void RegisterPrefabs()
        {
            EngineHost.RegisterPrefab("Awaiter", () => Build.Child<Awaiter>(null, "Awaiter").gameObject);
            EngineHost.RegisterPrefab("MessageBoxPanel", MessageBox);
            EngineHost.RegisterPrefab("SlidingImage",
                () => Build.Add<SlidingImage>(Build.Child<Image>(null, "SlidingImage").gameObject).gameObject);
            EngineHost.RegisterPrefab("SlidingLabel",
                () => Build.Add<SlidingLabel>(Build.Child<Text>(null, "SlidingLabel").gameObject).gameObject);
            EngineHost.RegisterPrefab("Alpha3Prefab/BuffSlot", () => Build.Child<BuffSlot>(null, "BuffSlot").gameObject);
            EngineHost.RegisterPrefab("Alpha3Prefab/DebuffSlot", () => Build.Child<BuffSlot>(null, "DebuffSlot").gameObject);
            foreach (var name in FxSounds)
                EngineHost.RegisterPrefab("AudioSource/" + name,
                    () => Build.Child<AudioDestroyer>(null, name, d => d._length = 1f).gameObject);
            foreach (var name in Music)
                EngineHost.RegisterPrefab("AudioSource/" + name, () => Build.Object(null, name));
        }

        /// <summary>
        /// Each button's label is its child. A tap on a button runs the panel's handler for its slot
        /// (call MessageBoxPanel(Clone) MessageBoxPanel.OnClickFirst|Second|Third):
        /// First: 1ok, 2ok, 2retry, 2yes, 3abort, 3yes; Second: 2cancel, 2no, 3retry, 3no;
        /// Third: 3ignore, 3cancel.
        /// </summary>
        static GameObject MessageBox()
        {
            var labels = new Dictionary<string, string>
            {
                ["_1ok"] = "OK", ["_2cancel"] = "Cancel", ["_2no"] = "No", ["_2ok"] = "OK", ["_2retry"] = "Retry",
                ["_2yes"] = "Yes", ["_3abort"] = "Abort", ["_3cancel"] = "Cancel", ["_3ignore"] = "Ignore",
                ["_3no"] = "No", ["_3retry"] = "Retry", ["_3yes"] = "Yes"
            };
            return Build.Child<MessageBoxPanel>(null, "MessageBoxPanel", panel =>
            {
                foreach (var pair in labels)
                {
                    var button = Build.Child<Button>(panel.transform, pair.Key.Substring(1) + "Button");
                    var label = Build.Child<Text>(button.transform, "Text");
                    label.text = pair.Value;
                    typeof(MessageBoxPanel).GetField(pair.Key + "Button").SetValue(panel, button);
                    typeof(MessageBoxPanel).GetField(pair.Key + "ButtonText").SetValue(panel, label);
                }
            }).gameObject;
        }
    }
}
