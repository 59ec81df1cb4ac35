// Stand-in for the Main scene's guild window (both tabs, member management, character selector) and the HUD's guild notices.
using System;
using System.Collections.Generic;
using Assets.Script.Client;
using Assets.Script.Client.Alpha3;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// What a control does when the scene wires it to something call cannot name, such as
        /// GameObject.SetActive or a scroll position: call PATH Wired.Run.
        /// </summary>
        public class Wired : MonoBehaviour
        {
            public Action _action;

            public void Run() => _action();
        }

        static void Guild(Transform canvas, Transform hud, List<GameObject> windows)
        {
            var window = Build.Child<GuildWindow>(canvas, "GuildWindow", w =>
            {
                w._guildTab = GuildTab(w);
                w._noGuildTab = NoGuildTab(w.transform);
            }, active: false);
            windows.Add(window.gameObject);
            Build.Child<GuildNameUpdater>(hud, "GuildName");
            Build.Child<GuildRequestNotice>(hud, "GuildRequestNotice", n =>
                n._root = Build.Child<Button>(n.transform, "Root", active: false).gameObject);
            Build.Child<GuildSuppliesNotice>(hud, "GuildSuppliesNotice", n =>
                n._root = Build.Child<Button>(n.transform, "Root", active: false).gameObject);
        }

        static GuildTab GuildTab(GuildWindow window) => Build.Child<GuildTab>(window.transform, "GuildTab", t =>
        {
            t._guildWindow = window;
            t._contents = Build.Object(t.transform, "Contents");
            var contents = t._contents.transform;
            t._memberList = GuildList<GuildMemberEntry>(contents, "MemberList");
            Build.Child<GuildSuppliesReceiveButton>(contents, "SuppliesButton");
            Build.Child<TimeUpdater>(contents, "SuppliesTime", u =>
            {
                u._timeText = Build.Child<Text>(u.transform, "Time");
                u._root = u._timeText.gameObject;
                u._gaugeImage = Build.Child<Image>(u._root.transform, "Gauge");
            });
            var contribution = Build.Child<UiGuildMemberOnly>(contents, "Contribution").transform;
            Build.Child<GuildContributionLevelText>(contribution, "Level");
            Build.Child<GuildContributionLevelGauge>(contribution, "Gauge");
            Build.Child<GuildContributionLevelGaugeText>(contribution, "GaugeText");

            t._settingsForMaster = Build.Object(t.transform, "SettingsForMaster");
            var master = t._settingsForMaster.transform;
            Build.Child<GuildAutomaticAcceptanceUpdater>(master, "AutomaticAcceptance");
            Build.Child<GuildDismissButton>(master, "DismissButton");
            t._settingsForMember = Build.Object(t.transform, "SettingsForMember");
            Build.Add<GuildLeavingButton>(Build.Child<Button>(t._settingsForMember.transform, "LeavingButton").gameObject);
            Build.Add<WithdrawalVisible>(Build.Child<Text>(t._settingsForMember.transform, "Withdrawal").gameObject);

            t._memberManagement = Build.Child<GuildMemberManagement>(t.transform, "MemberManagement", m =>
            {
                m._listBox = GuildList<GuildMemberManagementEntry>(m.transform, "ListBox");
                var selector = Build.Child<CharacterSelectorPanel>(m.transform, "CharacterSelectorPanel",
                    s => s._listBox = GuildList<CharacterSelectorEntry>(s.transform, "ListBox"), active: false);
                Build.Child<GuildMemberInvitationButton>(m.transform, "InvitationButton", b => b._characterSelectorPanel = selector);
            }).gameObject;
            Build.Add<Wired>(Build.Child<Button>(master, "MemberManagementButton").gameObject, w => w._action = () =>
            {
                t._settingsForMaster.SetActive(false);
                t._memberManagement.SetActive(true);
            });
        });

        static NoGuildTab NoGuildTab(Transform window) => Build.Child<NoGuildTab>(window, "NoGuildTab", t =>
        {
            t._listBox = GuildList<GuildCandidateEntry>(t.transform, "ListBox");
            // Wired.Run always passes (0, 1) here, whereas a Unity ScrollRect's onValueChanged
            // reports the list's current normalized scroll position.
            Build.Add<Wired>(t._listBox.gameObject, w => w._action = () => t.OnScrollValueChanged(new Vector2(0, 1)));
            var confirm = Build.Object(t.transform, "RegistrationConfirm", active: false);
            Build.Child<GuildRegistrationDescriptionUpdater>(confirm.transform, "Description");
            Build.Child<GuildRegistrationCostUpdater>(confirm.transform, "Cost");
            Build.Child<GuildRegistrationWarner>(confirm.transform, "Warner", w =>
            {
                w._text = Build.Child<Text>(w.transform, "Text");
                w._root = w._text.gameObject;
            });
            Build.Child<GuildRegistrationConfirmButton>(confirm.transform, "OkButton", b => b._root = confirm);
            t._registrationButton = Build.Add<Wired>(Build.Child<Button>(t.transform, "RegistrationButton").gameObject,
                w => w._action = () => confirm.SetActive(true)).GetComponent<Button>();
        });

        /// <summary>
        /// A scrolled list whose entries are T prefabs.
        /// </summary>
        static ListBox GuildList<T>(Transform parent, string name) where T : Component
        {
            var prefab = EngineHost.CreatePrefab(() => Build.Child<T>(null, typeof(T).Name).gameObject);
            return Build.Add<ListBox>(Build.Child<ScrollRect>(parent, name).gameObject, l => l._entryPrefab = prefab);
        }
    }
}
