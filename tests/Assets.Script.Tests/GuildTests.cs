/*
 * Drives the guild window and the HUD notices of a live client against a test server, and checks
 * both the UI and the server's world. UI actions go through Session.Call, with a string naming an
 * object path, a component method and, where the handler takes one, an argument. Session.Type
 * fills input fields and Session.Find fetches components. Seed helpers edit the World handed to
 * the Session. Request appends request records with ids from a static counter, so the paired
 * records a guild action needs, such as a master's SignUp and the applicant's SignUpWait, are
 * added one by one.
 */
using System;
using System.Linq;
using Assets.Script.Client;
using Assets.Script.Client.Alpha3;
using Assets.Script.DataType;
using Assets.Script.Packets;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Assets.Script.Tests
{
    /// <summary>
    /// The guild window, its tabs and panels, and the HUD's guild notices (G1-G16). The world holds
    /// Bob, master of Knights (1101), who has invited Alice; Carol, in no guild; and Alice's notice
    /// that Wolves withdrew an invitation.
    /// </summary>
    public class GuildTests
    {
        /// <summary>
        /// The paths nest: M is the MemberManagement panel inside GuildTab, inside GuildWindow.
        /// </summary>
        const string W = "Canvas/GuildWindow", N = W + "/NoGuildTab", T = W + "/GuildTab", M = T + "/MemberManagement";
        /// <summary>
        /// Entries made from a prefab carry the (Clone) suffix; a test appends [n] to pick one when
        /// several share the name.
        /// </summary>
        const string Candidate = N + "/ListBox/ContentRoot/GuildCandidateEntry(Clone)";
        const string Managed = M + "/ListBox/ContentRoot/GuildMemberManagementEntry(Clone)";
        const string Box = "Canvas/MessageBoxPanel(Clone)";
        const string Notice = "Canvas/Hud/GuildRequestNotice";
        /// <summary>
        /// Static, so request ids keep counting up across the tests of a run.
        /// </summary>
        static long _ids = 1300;

        /// <summary>
        /// Alice is character 1001, the one the session plays. Carol is 1003, and Bob, master of
        /// Knights, is 1002.
        /// </summary>
        static Hero Alice(World world) => world.Users[0].Heroes[0];

        static Hero Carol(World world) => world.Users[1].Heroes[1];

        /// <summary>
        /// Searches every hero of every user in the server's world; First throws when the id is
        /// absent.
        /// </summary>
        static Hero Find(Session session, long id) => session.Server.World.Users.SelectMany(t => t.Heroes).First(t => t.Record.InstanceId == id);

        /// <summary>
        /// The request types of the hero's non-deleted requests, in list order, so tests can
        /// compare them as arrays.
        /// </summary>
        static GuildRequestType[] Pending(Session session, long id) =>
            Find(session, id).GuildRequests.Where(t => !t.Deleted).Select(t => t.Request).ToArray();

        /// <summary>
        /// Takes parents into account, and an object that cannot be found counts as hidden instead
        /// of failing.
        /// </summary>
        static bool Shown(string path) => EngineHost.Find(path)?.activeInHierarchy == true;

        /// <summary>
        /// The text of an object only while it is shown, otherwise null.
        /// </summary>
        static string Shows(string path) => Shown(path) ? Session.Text(path) : null;

        /// <summary>
        /// Level-1 gold. The unseeded world gives 1000, the figure G5's refund returns to.
        /// </summary>
        static long Gold(Session session) => session.Me.ItemCenter.GetTotalCount("gold", 1);

        /// <summary>
        /// Alice masters Alpha (1500) and its supplies are due; Carol is a member when asked.
        /// </summary>
        static void Alpha(World world, bool carol = false)
        {
            world.Guilds.Add(new GuildDataRecord { InstanceId = 1500, GuildName = "Alpha", MasterCharacterInstanceId = 1001, MasterName = "Alice", MaxMemberCount = 20, MemberCount = carol ? 2 : 1 });
            Alice(world).Record.GuildInstanceId = 1500;
            // A supplies time of now makes the supplies claimable at once, as G14 needs.
            Alice(world).Record.NextGuildSuppliesTime = DateTime.UtcNow;
            if (carol)
                Carol(world).Record.GuildInstanceId = 1500;
        }

        /// <summary>
        /// Appends one request with the next id; the target character and the target guild carry
        /// only their InstanceId.
        /// </summary>
        static void Request(Hero hero, GuildRequestType type, long characterId, long guildId) =>
            hero.GuildRequests.Add(new GuildRequestDataRecord
            {
                InstanceId = _ids++, Request = type,
                TargetCharacterDataRecord = new CharacterDataRecord { InstanceId = characterId },
                TargetGuildDataRecord = new GuildDataRecord { InstanceId = guildId }
            });

        /// <summary>
        /// Alpha's master with Carol asking to join.
        /// </summary>
        static void CarolAsks(World world)
        {
            // Requests come in pairs, one per side: the master's SignUp names Carol (1003) and
            // guild 1500, and Carol's SignUpWait names only the guild.
            Alpha(world);
            Request(Alice(world), GuildRequestType.SignUp, 1003, 1500);
            Request(Carol(world), GuildRequestType.SignUpWait, 0, 1500);
        }

        /// <summary>
        /// Opens the window, its master settings and the member-management panel, then steps the
        /// engine once before the entries are checked.
        /// </summary>
        static void OpenManagement()
        {
            Session.Call(W + " GuildWindow.OnClick");
            Session.Call(T + " GuildTab.OnSettingsButtonClick");
            Session.Call(T + "/SettingsForMaster/MemberManagementButton Wired.Run");
            EngineHost.Step();
        }

        /// <summary>
        /// Signs up to Knights, the first candidate, confirms with the message box's first button,
        /// and waits for the cancel button that marks the sign-up as pending.
        /// </summary>
        static void SignUpToKnights()
        {
            Session.Call(W + " GuildWindow.OnClick");
            Session.Until(() => Shown(Candidate));
            Session.Call(Candidate + " GuildCandidateEntry.OnSignUpClick");
            Session.Call(Box + " MessageBoxPanel.OnClickFirst");
            Session.Until(() => Shown(Candidate + "/CancelButton"));
        }

        [Fact]
        public void G1_TheWindowOpensOnTheTabOfTheCharactersGuild()
        {
            using (new Session())
            {
                // Alice has no guild in the unseeded world, so only the no-guild tab is shown.
                Session.Call(W + " GuildWindow.OnClick");
                Assert.True(Shown(N));
                Assert.False(Shown(T));
            }
        }

        [Fact]
        public void G2_SearchListsGuildsAndScrollingToTheEndLoadsTheNextPage()
        {
            // Twelve extra guilds make the list need a second page. The first load shows 10
            // entries with Knights first, and the ListBox's wired scroll-end action takes the list
            // to 14.
            using (new Session(seed: w => w.Guilds.AddRange(Enumerable.Range(0, 12).Select(i => new GuildDataRecord { InstanceId = 1400 + i, GuildName = "Guild" + i, MaxMemberCount = 20 }))))
            {
                Session.Call(W + " GuildWindow.OnClick");
                var list = Session.Find<ListBox>(N + "/ListBox");
                Session.Until(() => list.All.Count() == 10);
                Assert.Equal("Knights", Session.Text(Candidate + "[0]/NameText"));
                Session.Call(N + "/ListBox Wired.Run");
                Session.Until(() => list.All.Count() == 14);

                // The search matches part of the name and ignores case: "knig" finds Knights
                // alone.
                Session.Type(N + "/KeywordInputField", "knig");
                Session.Call(N + " NoGuildTab.OnSearchClick");
                Session.Until(() => list.All.Count() == 1);
                Assert.Equal("Bob", Session.Text(Candidate + "/MasterText"));
            }
        }

        [Fact]
        public void G3_RegistrationMakesAGuildWithThisCharacterAsMaster()
        {
            using (var session = new Session())
            {
                Session.Call(W + " GuildWindow.OnClick");
                // Typing sets the field, and OnValueChanged is then called by hand with the same
                // text before the registration button is used.
                Session.Type(N + "/RegistrationInputField", "Alpha");
                Session.Call(N + " NoGuildTab.OnValueChanged Alpha");
                Session.Call(N + "/RegistrationButton Wired.Run");
                Assert.Equal("길드명 : [Alpha]", Session.Text(N + "/RegistrationConfirm/Description"));
                Session.Call(N + "/RegistrationConfirm/OkButton GuildRegistrationConfirmButton.OnOk");
                Session.Until(() => Shown(T) && Session.Text(T + "/NameText") == "Alpha");
                Assert.True(session.Me.GuildCenter.Master);
                // Registration costs gold: 1000 down to 500.
                Assert.Equal(500, Gold(session));
                Assert.Equal("Alpha", Session.Text("Canvas/Hud/GuildName/Text"));
            }
        }

        [Fact]
        public void RegistrationNeedsANameAndEnoughGold()
        {
            // Alice's first item row is replaced by 100 gold, too little for the registration that
            // costs 500 in G3.
            using (var session = new Session(seed: w => Alice(w).Items[0] = new ItemDataRecord { Key = "gold", Level = 1, Quantity = 100, Roles = new[] { ItemRoleType.Gold } }))
            {
                Session.Call(W + " GuildWindow.OnClick");
                // A name of a single space counts as blank and keeps the button disabled.
                Session.Find<NoGuildTab>(N).OnValueChanged(" ");
                Assert.False(Session.Find<Button>(N + "/RegistrationButton").interactable);
                // A blank name is not even sent.
                EngineHost.Step();
                Session.Call(N + "/RegistrationConfirm/OkButton GuildRegistrationConfirmButton.OnOk");
                Assert.DoesNotContain(session.Me.Command.BuildPackets(), t => t is GuildRegistration);

                Session.Type(N + "/RegistrationInputField", "Alpha");
                Session.Call(N + "/RegistrationButton Wired.Run");
                // With a real name but only 100 gold, the confirm panel shows its warning and
                // disables OK.
                Session.Until(() => Session.Text(N + "/RegistrationConfirm/Warner/Text") == "골드가 부족합니다.");
                Assert.True(Shown(N + "/RegistrationConfirm/Warner/Text"));
                Assert.False(Session.Find<Button>(N + "/RegistrationConfirm/OkButton").interactable);
                // The server refuses it as well.
                Session.Call(N + "/RegistrationConfirm/OkButton GuildRegistrationConfirmButton.OnOk");
                EngineHost.Run(1);
                Assert.DoesNotContain(session.Server.World.Guilds, t => t.GuildName == "Alpha");
                Assert.True(Shown(N));
            }
        }

        [Fact]
        public void G4_SignUpToAManualGuildWaitsForItsMaster()
        {
            using (var session = new Session())
            {
                // The fee of 100 is taken (1000 to 900), but Alice stays out of the guild. Bob
                // (1002) gets a SignUp naming Alice (1001).
                SignUpToKnights();
                Assert.False(Shown(Candidate + "/SignUpButton"));
                Assert.Equal(900, Gold(session));
                Assert.Contains(Find(session, 1002).GuildRequests, t => t.Request == GuildRequestType.SignUp && t.TargetCharacterDataRecord.InstanceId == 1001);
                Assert.Equal(0, session.Me.Record.GuildInstanceId);
            }
        }

        [Fact]
        public void SignUpToAnAutomaticGuildJoinsAtOnce()
        {
            // Guild 0 is replaced by an automatic Knights with a fee of 100. The click joins at
            // once, no message box appears, and the member count goes from 1 to 2.
            using (var session = new Session(seed: w => w.Guilds[0] = new GuildDataRecord { InstanceId = 1101, GuildName = "Knights", MasterCharacterInstanceId = 1002, AutomaticAcceptance = true, MaxMemberCount = 20, MemberCount = 1, SignUpCostAsGold = 100 }))
            {
                Session.Call(W + " GuildWindow.OnClick");
                Session.Until(() => Shown(Candidate));
                Assert.Equal("자동 수락", Session.Text(Candidate + "/ApprovalText"));
                Session.Call(Candidate + " GuildCandidateEntry.OnSignUpClick");
                Session.Until(() => Shown(T) && Session.Text(T + "/NameText") == "Knights");
                Assert.Null(EngineHost.Find(Box));
                Assert.Equal(2, session.Server.World.Guilds[0].MemberCount);
            }
        }

        [Fact]
        public void G5_CancellingASignUpRefundsTheFeeAndTellsTheMaster()
        {
            using (var session = new Session())
            {
                SignUpToKnights();
                // Cancelling refunds 900 back to 1000. Bob's pending list keeps his invitation of
                // Alice and gains a SignUpCancel, in that order.
                Session.Call(Candidate + " GuildCandidateEntry.OnCancelClick");
                Session.Until(() => Shown(Candidate + "/SignUpButton"));
                Assert.Equal(1000, Gold(session));
                Assert.Equal(new[] { GuildRequestType.Invite, GuildRequestType.SignUpCancel }, Pending(session, 1002));
            }
        }

        [Fact]
        public void G6_InvitingASearchedCharacterSendsAnInvitation()
        {
            using (var session = new Session(seed: w => Alpha(w)))
            {
                OpenManagement();
                // The name is typed and OnValueChanged is called with the same text before OnClick
                // starts the search for "car".
                Session.Type(M + "/InvitationButton/NameInputField", "car");
                Session.Call(M + "/InvitationButton GuildMemberInvitationButton.OnValueChanged car");
                Session.Call(M + "/InvitationButton GuildMemberInvitationButton.OnClick");
                var entry = M + "/CharacterSelectorPanel/ListBox/ContentRoot/CharacterSelectorEntry(Clone)";
                Session.Until(() => Shown(entry));
                Assert.Equal("Carol#1003", Session.Text(entry + "/NameText"));
                // Scrolled to the end, the next page is empty and the match stays listed.
                Session.Find<CharacterSelectorPanel>(M + "/CharacterSelectorPanel").OnScrollValueChanged(new Vector2(0, 1));
                EngineHost.Run(1);
                Assert.True(Shown(entry));
                // Picking the entry sends the invitation: a message box confirms it, the managed
                // entry gains a cancel-invite button, and Carol (1003) holds an Invitation for
                // guild 1500.
                Session.Call(entry + " CharacterSelectorEntry.OnClick");
                Assert.Equal("Carol#1003 님을 길드로 초대했습니다.", Session.Text(Box + "/ContentText"));
                Session.Until(() => Shown(Managed + "/CancelInviteButton"));
                Assert.Contains(Find(session, 1003).GuildRequests, t => t.Request == GuildRequestType.Invitation && t.TargetGuildDataRecord.InstanceId == 1500);
            }
        }

        [Fact]
        public void G7_CancellingAnInvitationWithdrawsIt()
        {
            using (var session = new Session(seed: w =>
            {
                Alpha(w);
                // The seeded invitation pair: Alice's Invite names Carol, and Carol's Invitation
                // names guild 1500.
                Request(Alice(w), GuildRequestType.Invite, 1003, 1500);
                Request(Carol(w), GuildRequestType.Invitation, 0, 1500);
            }))
            {
                OpenManagement();
                Session.Until(() => Shown(Managed + "/CancelInviteButton"));
                Session.Call(Managed + " GuildMemberManagementEntry.OnCancelInviteClick");
                // Once the entry is gone, Carol's Invitation has been replaced by a single
                // InvitationCancel.
                Session.Until(() => EngineHost.Find(Managed) == null);
                Assert.Equal(new[] { GuildRequestType.InvitationCancel }, Pending(session, 1003));
            }
        }

        [Fact]
        public void G8_YesToTheInvitationJoinsTheGuild()
        {
            using (var session = new Session())
            {
                // The notice is for the Knights invitation of the unseeded world. The first button
                // accepts, Bob's matching Invite is cleared, and Knights grows to 2 members.
                Session.Call(Notice + " GuildRequestNotice.OnClick");
                Assert.Equal("The guild Knights invites you.", Session.Text(Box + "/ContentText"));
                Session.Call(Box + " MessageBoxPanel.OnClickFirst");
                Session.Until(() => session.Me.Record.GuildInstanceId == 1101);
                Assert.Empty(Pending(session, 1002));
                Assert.Equal(2, session.Server.World.Guilds[0].MemberCount);
            }
        }

        [Fact]
        public void CancelLeavesTheInvitationForLaterAndNoDeclinesIt()
        {
            using (var session = new Session())
            {
                Session.Call(Notice + " GuildRequestNotice.OnClick");
                // The third button closes the box and keeps the invitation, so the notice shows
                // the same text again. The second button declines: it removes the invitation
                // without joining and clears Bob's Invite.
                Session.Call(Box + " MessageBoxPanel.OnClickThird");
                EngineHost.Step();
                Session.Call(Notice + " GuildRequestNotice.OnClick");
                Assert.Equal("The guild Knights invites you.", Session.Text(Box + "/ContentText"));
                Session.Call(Box + " MessageBoxPanel.OnClickSecond");
                Session.Until(() => !session.Me.GuildRequestCenter.All.Any(t => t.Record.Request == GuildRequestType.Invitation));
                Assert.Equal(0, session.Me.Record.GuildInstanceId);
                Assert.Empty(Pending(session, 1002));
            }
        }

        [Fact]
        public void G9_ApprovingASignUpMakesAMember()
        {
            using (var session = new Session(seed: CarolAsks))
            {
                OpenManagement();
                // A sign-up entry shows both the approve and the deny buttons.
                Session.Until(() => Shown(Managed + "/ApprovalButton") && Shown(Managed + "/DeniedButton"));
                Session.Call(Managed + " GuildMemberManagementEntry.OnApprovalClick");
                // Approval is watched on the client's copy of Carol. One engine step later her
                // entry shows the evict button in place of approval, and her SignUpWait is gone.
                Session.Until(() => CharacterManager.Find(1003).Record.GuildInstanceId == 1500);
                EngineHost.Step();
                Assert.True(Shown(Managed + "/EvictButton2"));
                Assert.False(Shown(Managed + "/ApprovalButton"));
                Assert.Empty(Pending(session, 1003));
            }
        }

        [Fact]
        public void NoOnTheSignUpNoticeRejectsIt()
        {
            using (var session = new Session(seed: w =>
            {
                CarolAsks(w);
                // Alice keeps only Carol's SignUp, which drops the world's Knights invitation, so
                // the notice is about the sign-up alone.
                Alice(w).GuildRequests.RemoveAll(t => t.Request != GuildRequestType.SignUp);
            }))
            {
                Session.Call(Notice + " GuildRequestNotice.OnClick");
                Assert.Equal("Carol#1003 asks to join Alpha.", Session.Text(Box + "/ContentText"));
                // The second button rejects: Alice has no requests left, Carol (1003) is put in no
                // guild, and the notice root hides.
                Session.Call(Box + " MessageBoxPanel.OnClickSecond");
                Session.Until(() => !session.Me.GuildRequestCenter.All.Any());
                Assert.Equal(0, Find(session, 1003).Record.GuildInstanceId);
                Assert.False(Shown(Notice + "/Root"));
            }
        }

        [Fact]
        public void G10_EvictingAMemberCostsTheMasterGold()
        {
            using (var session = new Session(seed: w => Alpha(w, carol: true)))
            {
                OpenManagement();
                // The entry shows the eviction cost of 100, which the master then pays: 1000 to
                // 900.
                Session.Until(() => Shows(Managed + "/QuantityText") == "100");
                Session.Call(Managed + " GuildMemberManagementEntry.OnEvictClick");
                Session.Call(Box + " MessageBoxPanel.OnClickFirst");
                Session.Until(() => EngineHost.Find(Managed) == null);
                Assert.Equal(900, Gold(session));
                Assert.Equal(0, Find(session, 1003).Record.GuildInstanceId);
            }
        }

        [Fact]
        public void G11_LeavingNeedsTheGuildsExactName()
        {
            using (var session = new Session(seed: w => Alice(w).Record.GuildInstanceId = 1101))
            {
                Session.Call(W + " GuildWindow.OnClick");
                // Alice is an ordinary member of Knights here, so the leaving button sits in the
                // member settings.
                Session.Call(T + " GuildTab.OnSettingsButtonClick");
                var leave = T + "/SettingsForMember/LeavingButton";
                // Lower-case "knights" leaves the button disabled: the name must match exactly,
                // case included.
                Session.Call(leave + " GuildLeavingButton.OnValueChanged knights");
                Assert.False(Session.Find<Button>(leave).interactable);
                Session.Call(leave + " GuildLeavingButton.OnValueChanged Knights");
                Assert.True(Session.Find<Button>(leave).interactable);
                Session.Call(leave + " GuildLeavingButton.OnClick");
                Session.Until(() => Shown(N));
                Assert.Equal(0, session.Hero.Record.GuildInstanceId);
            }
        }

        [Fact]
        public void G12_DismissingTheGuildFreesEveryMember()
        {
            using (var session = new Session(seed: w => Alpha(w, carol: true)))
            {
                Session.Call(W + " GuildWindow.OnClick");
                Session.Call(T + " GuildTab.OnSettingsButtonClick");
                var dismiss = T + "/SettingsForMaster/DismissButton";
                // The dismiss button is disabled until the guild's name has been entered.
                Assert.False(Session.Find<Button>(dismiss).interactable);
                Session.Call(dismiss + " GuildDismissButton.OnValueChanged Alpha");
                Session.Call(dismiss + " GuildDismissButton.OnClick");
                // Dismissing clears Carol's guild both on the server and on the client, and guild
                // 1500 leaves the world.
                Session.Until(() => Shown(N));
                Assert.Equal(0, Find(session, 1003).Record.GuildInstanceId);
                Assert.Equal(0, CharacterManager.Find(1003).Record.GuildInstanceId);
                Assert.DoesNotContain(session.Server.World.Guilds, t => t.InstanceId == 1500);
            }
        }

        [Fact]
        public void G13_AutomaticAcceptanceIsSentOnChangeAndLocksTheToggle()
        {
            using (var session = new Session(seed: w => Alpha(w)))
            {
                Session.Call(W + " GuildWindow.OnClick");
                Session.Call(T + " GuildTab.OnSettingsButtonClick");
                var toggle = T + "/SettingsForMaster/AutomaticAcceptance";
                // A change to true sends the setting and locks the toggle at once; the toggle
                // turns on once the server's guild has AutomaticAcceptance.
                Session.Call(toggle + " GuildAutomaticAcceptanceUpdater.OnValueChanged true");
                Assert.False(Session.Find<Toggle>(toggle).interactable);
                Session.Until(() => Session.Find<Toggle>(toggle).isOn);
                Assert.True(session.Server.World.Guilds.Single(t => t.InstanceId == 1500).AutomaticAcceptance);
                // The record already says so: nothing is queued.
                Session.Call(toggle + " GuildAutomaticAcceptanceUpdater.OnValueChanged true");
                Assert.DoesNotContain(session.Me.Command.BuildPackets(), t => t is GuildSettings);
                // The lock is released later; this wait checks that the toggle becomes usable
                // again.
                Session.Until(() => Session.Find<Toggle>(toggle).interactable, 7);
            }
        }

        [Fact]
        public void G14_SuppliesGiveGoldOnceAPeriodWithASystemLine()
        {
            using (var session = new Session(seed: w => Alpha(w)))
            {
                // The notice appears because the seed set the supplies time to now. Claiming gives
                // 100 gold (1000 to 1100), adds a system chat line, and moves the next claim more
                // than 59 minutes ahead.
                Session.Until(() => Shown("Canvas/Hud/GuildSuppliesNotice/Root"));
                Session.Call("Canvas/Hud/GuildSuppliesNotice GuildSuppliesNotice.OnClick");
                Session.Until(() => Gold(session) == 1100);
                Assert.Contains(MessageManager.All, t => t.Record.TalkerName == "<System>" && t.Record.Message == "Guild supplies: Gold x100");
                Assert.True(session.Hero.Record.NextGuildSuppliesTime > DateTime.UtcNow.AddMinutes(59));
                // A second claim in the same period is refused.
                Session.Call(W + " GuildWindow.OnClick");
                Session.Call(T + "/Contents/SuppliesButton GuildSuppliesReceiveButton.OnClick");
                EngineHost.Run(1);
                Assert.Equal(1100, Gold(session));
            }
        }

        [Fact]
        public void G15_OtherNoticesAreAcknowledgedTogetherAndToldOnce()
        {
            var cancels = new[] { "The guild Wolves withdrew its invitation.", "Carol#1003 no longer asks to join Alpha." };
            // Counts how often each cancel line appears in MessageManager. The count taken before
            // the session is a baseline, so only lines added during this test are measured.
            int[] Told() => cancels.Select(c => MessageManager.All.Count(t => t.Record.Message == c)).ToArray();
            var before = Told();
            using (new Session(seed: w =>
            {
                // The Knights invitation is removed, so the notice holds only the cancels: Wolves'
                // withdrawn invitation and Carol's withdrawn sign-up to Alpha.
                Alice(w).GuildRequests.RemoveAll(t => t.Request == GuildRequestType.Invitation);
                CarolAsks(w);
                Request(Alice(w), GuildRequestType.SignUpCancel, 1003, 1500);
            }))
            {
                Session.Until(() => Shown(Notice + "/Root"));
                // Carol's withdrawn sign-up is gone, and the click is one more update.
                Session.Call(Notice + " GuildRequestNotice.OnClick");
                // The box lists both cancels, one per line, and the notice hides. After one step,
                // each line has been added to the messages exactly once.
                Assert.Equal(string.Join(Environment.NewLine, cancels), Session.Text(Box + "/ContentText"));
                Assert.False(Shown(Notice + "/Root"));
                EngineHost.Step();
                Assert.Equal(before.Select(t => t + 1), Told());
            }
        }

        [Fact]
        public void G16_MembersAndGuildInfoAreRefreshedAndCloseStepsBack()
        {
            using (var session = new Session(seed: w => Alice(w).Record.GuildInstanceId = 1101))
            {
                Session.Call(W + " GuildWindow.OnClick");
                // Entry [1] of the member list is Bob, the master.
                Session.Until(() => Shows(T + "/Contents/MemberList/ContentRoot/GuildMemberEntry(Clone)[1]/NameText") == "Bob#1002");

                // Renaming Knights on the server does not show by itself. Setting GuildInfoUpdate
                // makes the client fetch the guild, and the tab's name follows.
                lock (session.Server.World)
                    session.Server.World.Guilds[0] = new GuildDataRecord { InstanceId = 1101, GuildName = "Knights of Old", MasterCharacterInstanceId = 1002, MaxMemberCount = 20, MemberCount = 2 };
                session.Me.Command.GuildInfoUpdate = true;
                Session.Until(() => Session.Text(T + "/NameText") == "Knights of Old");

                // Close steps back one level: first from the member settings to the contents, then
                // out of the window.
                Session.Call(T + " GuildTab.OnSettingsButtonClick");
                Assert.True(Shown(T + "/SettingsForMember"));
                Session.Call(T + " GuildTab.OnCloseButtonClick");
                Assert.True(Shown(T + "/Contents"));
                Session.Call(T + " GuildTab.OnCloseButtonClick");
                Assert.False(Shown(W));
            }
        }
    }
}
