/*
 * Tests that drive the research page, talents, repair orders and the time machine through the
 * client UI, seeding the first hero and clicking components by path. OpenResearch and OpenRepairs
 * bring the home window to a known page, with engine steps in between so the lists are built
 * before rows are read. Each test then checks HUD texts, button states and the server's hero
 * record. The same edits that set up a case, such as gold or repair exp one short or at a limit,
 * also test the boundary.
 */
using System;
using System.Linq;
using Assets.Script.DataType;
using Assets.Script.Packets;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Assets.Script.Tests
{
    /// <summary>
    /// Research, talents, repair orders and the time machine (R1-R4, P1-P3, L1), then the rules they rest on.
    /// </summary>
    public class ResearchTests
    {
        const string Home = "Canvas/HomeWindow";
        const string Research = Home + "/ResearchPage";
        const string Repair = Home + "/RepairPage";
        /// <summary>
        /// Path of the first talent row, which the tests treat as the Sellout talent.
        /// </summary>
        const string Sellout = Research + "/TalentList/Content/TalentEntry(Clone)[0]";

        // Sorted by experience: rope, gear, then plank, the one the guest can deliver.
        static string Order(int index) => $"{Repair}/RepairList/Content/RepairEntry(Clone)[{index}]";

        /// <summary>
        /// Reads the Button's interactable flag, so a missing Button fails the lookup rather than
        /// returning false.
        /// </summary>
        static bool Interactable(string path) => Session.Find<Button>(path).interactable;

        /// <summary>
        /// Uses activeInHierarchy, so an object inside an inactive parent counts as hidden.
        /// </summary>
        static bool Shown(string path) => EngineHost.Find(path).activeInHierarchy;

        static Action<World> Seed(Action<Hero> change) => world => change(world.Users[0].Heroes[0]);

        /// <summary>
        /// The key must be present, or FindIndex gives -1 and the indexer throws. The element is
        /// copied, changed and stored back, so the update reaches the list whether it holds values
        /// or references.
        /// </summary>
        static void SetItem(Hero hero, string key, long quantity)
        {
            var index = hero.Items.FindIndex(t => t.Key == key);
            var item = hero.Items[index];
            item.Quantity = quantity;
            hero.Items[index] = item;
        }

        /// <summary>
        /// Replaces the hero's research with Sellout alone at the given level, so that talent is
        /// the only open one.
        /// </summary>
        static void OpenTalent(Hero hero, int level)
        {
            hero.Research.Ids = new[] { ResearchIdType.SelloutSlotUpgrade };
            hero.Research.Levels = new[] { level };
        }

        static void OpenResearch()
        {
            // Two engine steps follow opening the window before the page is read.
            Session.Call(Home + " HomeWindow.ShowAndSelectTech None");
            EngineHost.Step();
            EngineHost.Step();
        }

        static void OpenRepairs()
        {
            OpenResearch();
            // Switches to the repair tab. The wait for the third order row means all three orders
            // are built before the extra step.
            Session.Call(Home + "/Tab1 Toggle.set_isOn true");
            Session.Until(() => EngineHost.Find(Order(2)) != null);
            EngineHost.Step();
        }

        [Fact]
        public void R1_ResearchTurnsGoldIntoResearchPoints()
        {
            // The research time is cut to one second so the research finishes within the wait.
            using (var session = new Session(seed: world => world.GameData.ResearchTimeSeconds = 1))
            {
                OpenResearch();
                Assert.Equal("20", Session.Text(Research + "/Cost"));
                Session.Call(Research + "/Research ItemResearch.OnClick");
                Session.Until(() => Session.Text("Canvas/CharacterActionObject/ProgressText").StartsWith("Researching"));
                Session.Until(() => Session.Text("Canvas/Hud/ResearchPoint") == "51");
                // Gold must have dropped by at least the research cost of 20.
                Assert.True(session.Hero.Items.Single(t => t.Key == "gold").Quantity <= 980);
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void R2_OpeningATalentPaysResearchPointsAndOffersItsUpgrade()
        {
            using (var session = new Session())
            {
                OpenResearch();
                // The talent's name is greyed while closed, and opening it costs 20 research
                // points.
                Assert.Equal("<Color=#A9A9A9>Sellout</Color>", Session.Text(Sellout + "/NameText"));
                Assert.Equal("20", Session.Text(Sellout + "/OpenButton2/QuantityText"));
                Session.Call(Sellout + " TalentEntry.OnOpenButton2Click");
                // Points fall from the seeded amount to 30 after paying 20. The open button then
                // gives way to the upgrade button and the name loses its grey.
                Session.Until(() => Session.Text("Canvas/Hud/ResearchPoint") == "30");
                Assert.True(Shown(Sellout + "/UpgradeButton2"));
                Assert.False(Shown(Sellout + "/OpenButton2"));
                Assert.Equal("Sellout", Session.Text(Sellout + "/NameText"));
                Assert.Contains(ResearchIdType.SelloutSlotUpgrade, session.Hero.Research.Ids);
            }
        }

        [Fact]
        public void R3_UpgradingATalentPaysGoldAndRaisesItsLevel()
        {
            using (var session = new Session(seed: Seed(hero => OpenTalent(hero, 1))))
            {
                OpenResearch();
                // The first upgrade costs 100 gold. After it, the level is 2, the name reads "+2"
                // and the next price doubles to 200.
                Assert.Equal("100", Session.Text(Sellout + "/UpgradeButton2/QuantityText"));
                Session.Call(Sellout + " TalentEntry.OnUpgradeButton2Click");
                Session.Until(() => Session.Text("Canvas/Hud/Gold") == "900");
                Assert.Equal("+2 Sellout", Session.Text(Sellout + "/NameText"));
                Assert.Equal("200", Session.Text(Sellout + "/UpgradeButton2/QuantityText"));
                Assert.Equal(new[] { 2 }, session.Hero.Research.Levels);
            }
        }

        [Fact]
        public void R3_TooLittleGoldLeavesTheUpgradeOff()
        {
            using (new Session(seed: Seed(hero =>
            {
                OpenTalent(hero, 1);
                // 99 gold is one short of the 100 upgrade price.
                SetItem(hero, "gold", 99);
            })))
            {
                OpenResearch();
                Assert.False(Interactable(Sellout + "/UpgradeButton2"));
            }
        }

        [Fact]
        public void ATalentAtItsLastLevelIsMasteredAndOffersNoUpgrade()
        {
            // Level 3 is the last, so the row shows its completion object instead of an upgrade.
            using (new Session(seed: Seed(hero => OpenTalent(hero, 3))))
            {
                OpenResearch();
                Assert.Equal("Mastered: Sellout level 3", Session.Text(Sellout + "/DescriptionText"));
                Assert.True(Shown(Sellout + "/CompleteObject"));
                Assert.False(Shown(Sellout + "/UpgradeButton2"));
            }
        }

        [Fact]
        public void R4_TheTechJumpOpensTheResearchTab()
        {
            using (new Session())
            {
                // The repair tab is left on first, so the jump has to switch it back off.
                OpenRepairs();
                // As a lock window does it.
                Assets.Script.Client.MainLoop.CloseAllWindows();
                // Selecting a research id, not None, makes the window open on its research page.
                Session.Call(Home + " HomeWindow.ShowAndSelectTech S93RecoveryRide");
                Assert.True(Shown(Research));
                Assert.False(EngineHost.Find(Repair).activeSelf);
                Assert.False(Session.Find<Toggle>(Home + "/Tab1").isOn);
            }
        }

        [Fact]
        public void P1_DeliveringAnOrderTakesItsItemsAndGivesItsRewards()
        {
            using (var session = new Session())
            {
                OpenRepairs();
                // The third order, plank, shows its full count of 3 of 3 and can be delivered. The
                // second cannot.
                Assert.Equal("Frame (3/3)", Session.Text(Order(2) + "/DescriptionText"));
                Assert.False(Interactable(Order(1) + "/FulfillButton"));
                Session.Call(Order(2) + " RepairEntry.OnFulfillButtonClick");
                Session.Until(() => Session.Text("Canvas/Hud/TimeMachineGauge/ValueText") == "40/100 (40 %)");
                // The gauge image fills to 0.4, the same 40 of 100 points, compared to three
                // decimal places.
                Assert.Equal(0.4f, Session.Find<Image>("Canvas/Hud/TimeMachineGauge/GaugeImage").fillAmount, 3);
                Assert.Equal("1,050", Session.Text("Canvas/Hud/Gold"));
                // Delivering also pays gold and fills the repair exp gauge to 100 of 100. The row
                // then disappears and no planks are left.
                Assert.Equal("100/100 (100 %)", Session.Text(Repair + "/Exp"));
                Session.Until(() => EngineHost.Find(Order(2)) == null);
                Assert.Equal(0, session.Hero.Items.Single(t => t.Key == "plank").Quantity);
            }
        }

        [Fact]
        public void P2_RaisingTheGradeSpendsTheFullExpGauge()
        {
            // The repair exp gauge starts full, so the reinforce button is live.
            using (var session = new Session(seed: Seed(hero => hero.TimeMachine.RepairExp = 100)))
            {
                OpenRepairs();
                Assert.Equal("Repair grade 3", Session.Text(Repair + "/GradeName"));
                Session.Call(Repair + "/Reinforce RepairReinforceButton.OnClick");
                // Grades count down: reinforcing moves grade 3 to grade 2 and empties the gauge,
                // which turns the button off again.
                Session.Until(() => Session.Text(Repair + "/GradeName") == "Repair grade 2");
                Assert.Equal("0/100 (0 %)", Session.Text(Repair + "/Exp"));
                Assert.False(Interactable(Repair + "/Reinforce"));
            }
        }

        [Fact]
        public void ReinforcingWaitsForAFullGaugeAndStopsAtTheTopGrade()
        {
            using (new Session(seed: Seed(hero => hero.TimeMachine.RepairExp = 99)))
            {
                OpenRepairs();
                // 99 of 100 exp is one short of a full gauge.
                Assert.False(Interactable(Repair + "/Reinforce"));
            }
            // A full gauge at grade 1 still leaves the button off, since grade 1 is the top.
            using (new Session(seed: Seed(hero => hero.TimeMachine = new TimeMachineDataRecord
                   { MaxRepairExp = 100, RepairExp = 100, RepairGrade = 1, MaxTimeMachinePoint = 100 })))
            {
                OpenRepairs();
                Assert.False(Interactable(Repair + "/Reinforce"));
            }
        }

        [Fact]
        public void P3_AnOrdersNameOpensItsRecipe()
        {
            using (var session = new Session())
            {
                OpenRepairs();
                // The first order is rope, whose recipe the hero owns, so its name opens the
                // workshop on that recipe.
                Session.Call(Order(0) + " RepairEntry.OnNameClick");
                EngineHost.Step();
                Assert.False(EngineHost.Find(Home).activeSelf);
                Assert.Equal("Rope", Session.Text("Canvas/WorkshopWindow/RecipePage/RecipeDetail/Name"));
                Assert.Equal("rope", session.Me.RecipeCenter.Active.Record.Key);
            }
        }

        [Fact]
        public void P3_AnOrderNoRecipeMakesShowsAGuide()
        {
            // Removing the hero's rope recipe turns the same click into a notice, and the home
            // window stays open.
            using (new Session(seed: Seed(hero => hero.Recipes.RemoveAll(t => t.Key == "rope"))))
            {
                OpenRepairs();
                Session.Call(Order(0) + " RepairEntry.OnNameClick");
                EngineHost.Step();
                Assert.Equal("No recipe makes Rope yet.", Session.Text("Canvas/NoticeBoxPanel/Text"));
                Assert.True(EngineHost.Find(Home).activeSelf);
            }
        }

        [Fact]
        public void L1_ReachingTheTimeMachinesMaximumWins()
        {
            using (var session = new Session(seed: Seed(hero => hero.TimeMachine.TimeMachinePoint = 80)))
            {
                OpenRepairs();
                Assert.False(EngineHost.Find("Canvas/WinPanel").activeSelf);
                Session.Call(Order(2) + " RepairEntry.OnFulfillButtonClick");
                // 80 points plus the 40 a plank order gives reach 120. The percentage stops at
                // 100, and passing the maximum wins.
                Session.Until(() => Session.Text("Canvas/Hud/TimeMachineGauge/ValueText") == "120/100 (100 %)");
                Assert.True(EngineHost.Find("Canvas/WinPanel").activeSelf);
                Assert.Equal("Won", Session.Text("Canvas/WinPanel/Text"));
                Assert.True(session.Hero.Record.Win);
            }
        }

        [Fact]
        public void ATimeMachineLoadedAtItsMaximumDoesNotWin()
        {
            using (new Session(seed: Seed(hero => hero.TimeMachine.TimeMachinePoint = 100)))
            {
                // The seed starts exactly at the maximum. After one run of the engine no win panel
                // shows, unlike L1, where a delivery carries the points past it.
                EngineHost.Run(1);
                Assert.False(EngineHost.Find("Canvas/WinPanel").activeSelf);
            }
        }
    }
}
