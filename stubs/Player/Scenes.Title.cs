// Stand-in for the Title scene file (build index 0) and its slot entry prefab.
using Assets.Script.Client;
using Assets.Script.Client.Title;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// The logo fades in, then the sign-in buttons; the slot and name windows wait hidden.
        /// </summary>
        static void TitleScene()
        {
            var canvas = Build.Child<Canvas>(null, "Canvas").transform;
            var signIn = Build.Child<FadeOut>(canvas, "SignIn");
            Build.Add<FacebookLogin>(Build.Child<Button>(signIn.transform, "FacebookLogin").gameObject);
            Build.Add<GoogleLogin>(Build.Child<Button>(signIn.transform, "GoogleLogin").gameObject);
            Build.Add<FacebookSettingButton>(Build.Child<Button>(signIn.transform, "FacebookSettingButton").gameObject);
            var logo = Build.Child<FadeOut>(canvas, "Logo", f => f._next = signIn.gameObject);
            Build.Child<FxSoundToggle>(canvas, "FxSoundToggle");
            // Labels, so that screen shows the badge and the empty rows.
            Build.Child<Text>(Build.Child<NewIconImage>(canvas, "NewIconImage").transform, "Text").text = "New";
            var entryPrefab = EngineHost.CreatePrefab(() => Build.Child<GameSlotEntry>(null, "GameSlotEntry", e =>
            {
                e._emptyRoot = Build.Object(e.transform, "EmptyRoot");
                Build.Child<Text>(e._emptyRoot.transform, "Text").text = "Empty";
                e._usedRoot = Build.Object(e.transform, "UsedRoot");
                e._nameText = Build.Child<Text>(e._usedRoot.transform, "NameText");
                e._createTimeText = Build.Child<Text>(e._usedRoot.transform, "CreateTimeText");
                e._statusText = Build.Child<Text>(e._usedRoot.transform, "StatusText");
            }).gameObject);
            var slots = Build.Child<GameSlotWindow>(canvas, "GameSlotWindow", w =>
                w._listBox = Build.Add<ListBox>(Build.Child<ScrollRect>(w.transform, "ListBox").gameObject,
                    l => l._entryPrefab = entryPrefab), active: false);
            var nameWindow = Build.Object(canvas, "NewCharacterNameWindow", active: false);
            Build.Child<InputField>(nameWindow.transform, "InputField");
            Build.Child<CharacterCreateButton>(nameWindow.transform, "CharacterCreateButton");
            var loop = Build.Child<TitleMainLoop>(null, "TitleMainLoop", m =>
            {
                m._fadeOut = logo;
                m._gameSlotWindow = slots.gameObject;
                m._newCharacterNameWindow = nameWindow;
            });
            Build.Add<BgmPlayer>(loop.gameObject);
            Build.Child<PacketManagerChecker>(null, "PacketManagerChecker");
            Build.Child<LocaleStringConverter>(null, "LocaleStringConverter");
        }
    }
}
