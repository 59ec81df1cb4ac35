/*
 * Drives the client through the same taps a player would make and checks servant slot rules both
 * on screen and in the server's Hero record: hiring, pausing, swapping, unlocking, upgrading, and
 * the gold each servant's work burns. Every test builds a fresh Session, and a seed may edit the
 * first user's first hero before the server starts. The path helpers name slot objects, and Call
 * steps the engine one frame so a tap's local effect is visible. Session.Until waits for changes
 * that need a server round-trip, such as gold, research points or moved servants.
 */
using System;
using System.Linq;
using Assets.Script.Client;
using Assets.Script.DataType;
using Assets.Script.Packets;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Assets.Script.Tests
{
    /// <summary>
    /// Servants (S1-S9), then the rules they rest on: which research opens which slot, what slots
    /// cost, and what a servant's work costs.
    /// </summary>
    public class ServantTests
    {
        // The guest's hero has a paused level-1 gatherer in wood slot 0; wood slots 0 and 1 are open.
        static string Wood(int i) => $"Canvas/WorkshopWindow/ResourcePage/Wood/Servants/Slot[{i}]";

        /// <summary>
        /// Iron slots sit under ConvertServants rather than Servants, and their locks open
        /// ConvertServantLockInfoWindow, whose buttons carry a "2" suffix (Button2, OnItem2Click2).
        /// </summary>
        static string Iron(int i) => $"Canvas/WorkshopWindow/ResourcePage/Iron/ConvertServants/Slot[{i}]";

        /// <summary>
        /// Research slots live on HomeWindow, so OpenResearch has to run before these paths exist.
        /// </summary>
        static string Research(int i) => $"Canvas/HomeWindow/ResearchServants/Slot[{i}]";

        /// <summary>
        /// Product slots belong to whichever recipe RecipeDetail is showing, so OpenPlank runs
        /// first and these are the plank recipe's slots.
        /// </summary>
        static string Product(int i) => $"Canvas/WorkshopWindow/RecipePage/RecipeDetail/Servants/Slot[{i}]";

        /// <summary>
        /// Without an index the path has no [i] suffix, which the tests use where only one card is
        /// read; Candidate("ProductServantSlotInfoWindow", 5) gives ".../ServantCard(Clone)[5]".
        /// </summary>
        static string Candidate(string window, int? i = null) =>
            $"Canvas/{window}/CandidateListBox/Content/ServantCard(Clone)" + (i == null ? "" : $"[{i}]");

        /// <summary>
        /// The null-conditional makes a missing object count as not shown instead of throwing;
        /// activeInHierarchy is false if any parent is inactive.
        /// </summary>
        static bool Shown(string path) => EngineHost.Find(path)?.activeInHierarchy == true;

        /// <summary>
        /// Session invokes the seed before Server.Start, so the hero change is already stored when
        /// the client first loads its data.
        /// </summary>
        static Action<World> Seed(Action<Hero> change) => world => change(world.Users[0].Heroes[0]);

        static void SetItem(Hero hero, string key, long quantity)
        {
            // FindIndex returns -1 for an absent key and the indexer would then throw, so the key
            // must already be among the hero's items.
            var index = hero.Items.FindIndex(t => t.Key == key);
            var item = hero.Items[index];
            item.Quantity = quantity;
            // The changed record is written back at its index, so the change reaches the list even
            // if the element type is a value type.
            hero.Items[index] = item;
        }

        /// <summary>
        /// Ids and Levels are parallel arrays; an existing id has its level overwritten, otherwise
        /// the id and level are appended to both so their indices stay aligned.
        /// </summary>
        static void Open(Hero hero, ResearchIdType id, int level)
        {
            var index = Array.IndexOf(hero.Research.Ids, id);
            if (index >= 0)
            {
                hero.Research.Levels[index] = level;
                return;
            }
            hero.Research.Ids = hero.Research.Ids.Append(id).ToArray();
            hero.Research.Levels = hero.Research.Levels.Append(level).ToArray();
        }

        /// <summary>
        /// NextWorkTime is ten seconds in the past, so the servant is overdue from the start; with
        /// paused false it should work as soon as it syncs (S9), and Fuel 1 matches the single gold
        /// each work costs there.
        /// </summary>
        static ServantDataRecord Gatherer(long id, int level, int slot, bool paused = true) => new ServantDataRecord
        {
            Fuel = 1, InstanceId = id, IntervalMilliseconds = 2000, Level = level, NextWorkTime = DateTime.UtcNow.AddSeconds(-10),
            ObjectKey = "wood", Paused = paused, Role = ServantRoleType.ResourceItem, SlotNumber = slot
        };

        /// <summary>
        /// The single Step lets the tapped window open or refresh before the caller reads its text;
        /// results that need the server are still waited for with Session.Until.
        /// </summary>
        static void Call(string command)
        {
            Session.Call(command);
            EngineHost.Step();
        }

        static void OpenWarehouse() => Call("Canvas/Hud/WarehouseButton WarehouseButton.OnClick");

        static void OpenPlank()
        {
            // No Step here, because the Until below keeps running frames until the recipe list is
            // filled.
            Session.Call("Canvas/Hud/WorkshopButton WorkshopButton.OnClick");
            var entry = "Canvas/WorkshopWindow/RecipePage/RecipeTable/Content/RecipeEntry(Clone)[1]";
            // Waits until entry [1] exists and its title reads Plank, so the tap below selects the
            // plank recipe and not one still loading.
            Session.Until(() => EngineHost.Find(entry) != null && Session.Text(entry + "/TitleText").Contains("Plank"));
            Call(entry + " RecipeEntry.OnClick");
        }

        static void OpenResearch() => Call("Canvas/HomeWindow HomeWindow.ShowAndSelectTech None");

        [Fact]
        public void S1_ASlotShowsItsServantItsCandidatesOrItsLock()
        {
            using (new Session())
            {
                OpenWarehouse();
                // The main button on an occupied slot opens the info window on its servant; the
                // seeded servant is paused, so the play button offers Resume.
                Call(Wood(0) + " ServantEntity.OnMainButtonClick");
                Assert.Equal("Gatherer 1", Session.Text("Canvas/ResourceServantSlotInfoWindow/ActiveServantCard/NameText"));
                Assert.Equal("Resume", Session.Text("Canvas/ResourceServantSlotInfoWindow/ActiveServantCard/PlayButton/Text"));
                // An empty slot shows hire candidates instead of an active card: 100 is the hire
                // price and 20 the slot upgrade price.
                Call(Wood(1) + " ServantEntity.OnEmptyButtonClick");
                Assert.False(Shown("Canvas/ResourceServantSlotInfoWindow/ActiveServantCard"));
                Assert.Equal("100", Session.Text(Candidate("ResourceServantSlotInfoWindow") + "/HireButton/QuantityText"));
                Assert.Equal("20", Session.Text("Canvas/ResourceServantSlotInfoWindow/SlotUpgradeButton/QuantityText"));
                // Only the first closed slot shows a lock: slot 2 does, slot 3 waits for slot 2 to
                // open.
                Assert.True(Shown(Wood(2) + "/LockButton"));
                Assert.False(Shown(Wood(3) + "/LockButton"));
                OpenResearch();
                // In research slot 1's lock window, item 2 is offered and item 3 is not yet.
                Call(Research(1) + " ServantEntity.OnLockButtonClick");
                Assert.True(Shown("Canvas/ResearchServantLockInfoWindow/Item2/Button"));
                Assert.False(Shown("Canvas/ResearchServantLockInfoWindow/Item3/Button"));
                // Any exception the engine caught while these windows were built fails the test.
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void S2_HiringPaysThePriceAndTheServantWorksInItsSlot()
        {
            using (var session = new Session())
            {
                OpenWarehouse();
                Call(Wood(1) + " ServantEntity.OnEmptyButtonClick");
                // Hiring costs the candidate's 100 gold, so the HUD drops from 1000 to 900 once
                // the server answers.
                Call(Candidate("ResourceServantSlotInfoWindow") + " ServantCard.OnHireButtonClick");
                Session.Until(() => Shown(Wood(1) + "/Working/PauseButton"));
                Assert.Equal("900", Session.Text("Canvas/Hud/Gold"));
                Assert.Equal("Gatherer 1", Session.Text("Canvas/ResourceServantSlotInfoWindow/ActiveServantCard/NameText"));
                // Waiting for the gauge to pass 0.2 shows the new servant is actually working, not
                // just placed.
                Session.Until(() => Session.Find<Image>(Wood(1) + "/Working/Gauge").fillAmount > 0.2f);
                Assert.Contains(session.Hero.Servants, t => t.SlotNumber == 1 && t.ObjectKey == "wood" && t.Role == ServantRoleType.ResourceItem);
            }
        }

        [Fact]
        public void S2_TheSlotWindowShownForAnotherSlotHiresIntoThatOne()
        {
            // The seed opens WoodServantSlotAuto3, which makes wood slot 2 available so a second
            // empty slot can be tapped.
            using (var session = new Session(seed: Seed(hero => Open(hero, ResearchIdType.WoodServantSlotAuto3, 1))))
            {
                OpenWarehouse();
                Call(Wood(1) + " ServantEntity.OnEmptyButtonClick");
                // The window opened for slot 1 is retargeted by the tap on slot 2, and the hire
                // must land in slot 2.
                Call(Wood(2) + " ServantEntity.OnEmptyButtonClick");
                Call(Candidate("ResourceServantSlotInfoWindow") + " ServantCard.OnHireButtonClick");
                Session.Until(() => Shown(Wood(2) + "/Working"));
                Assert.Contains(session.Hero.Servants, t => t.SlotNumber == 2);
            }
        }

        [Fact]
        public void S2_TooLittleGoldLeavesHiringOff()
        {
            // 99 gold is one short of the 100 hire price, so the hire button must be disabled.
            using (new Session(seed: Seed(hero => SetItem(hero, "gold", 99))))
            {
                OpenWarehouse();
                Call(Wood(1) + " ServantEntity.OnEmptyButtonClick");
                Assert.False(Session.Find<Button>(Candidate("ResourceServantSlotInfoWindow") + "/HireButton").interactable);
            }
        }

        [Fact]
        public void S3_AServantIsResumedAndPausedAgain()
        {
            using (var session = new Session())
            {
                OpenWarehouse();
                // Resuming goes through the server, so the test waits for the Pause button before
                // reading the hero record.
                Call(Wood(0) + " ServantEntity.OnResumeButtonClick");
                Session.Until(() => Shown(Wood(0) + "/Working/PauseButton"));
                Assert.False(session.Hero.Servants[0].Paused);
                Call(Wood(0) + " ServantEntity.OnMainButtonClick");
                Assert.Equal("Pause", Session.Text("Canvas/ResourceServantSlotInfoWindow/ActiveServantCard/PlayButton/Text"));
                // The same play button now pauses; after that the gauge must be back at 0, not
                // frozen part-way.
                Call("Canvas/ResourceServantSlotInfoWindow/ActiveServantCard ServantCard.OnPlayButtonClick");
                Session.Until(() => Shown(Wood(0) + "/Working/ResumeButton"));
                Assert.True(session.Hero.Servants[0].Paused);
                Assert.Equal(0f, Session.Find<Image>(Wood(0) + "/Working/Gauge").fillAmount);
            }
        }

        [Fact]
        public void S4_DraggingOntoATakenSlotSwapsTheTwoServants()
        {
            // The hero's own servant has InstanceId 1500 in slot 0; the seed adds 1501 in slot 1.
            using (var session = new Session(seed: Seed(hero => hero.Servants.Add(Gatherer(1501, 1, 1)))))
            {
                OpenWarehouse();
                // The drag calls take the target slot path as their argument, so the drop lands on
                // slot 1.
                Call($"{Wood(0)} ServantEntity.OnDragBegin {Wood(1)}");
                Call($"{Wood(0)} ServantEntity.OnDrag {Wood(1)}");
                Call($"{Wood(0)} ServantEntity.OnDragEnd {Wood(1)}");
                // The server swap is waited for first; the client's ServantCenter can lag behind
                // it, so it gets its own wait before the slot visuals are checked.
                Session.Until(() => session.Hero.Servants.Single(t => t.InstanceId == 1500).SlotNumber == 1);
                Assert.Equal(0, session.Hero.Servants.Single(t => t.InstanceId == 1501).SlotNumber);
                Session.Until(() => session.Me.ServantCenter.FindByRole(ServantRoleType.ResourceItem, "wood", 0)?.Record.InstanceId == 1501);
                Assert.True(Shown(Wood(0) + "/Working"));
                Assert.True(Shown(Wood(1) + "/Working"));
                // The copy dragged around during the drag must be gone after the drop.
                Assert.Null(EngineHost.Find("Canvas/ImitationForDragging"));
            }
        }

        [Fact]
        public void S5_UnlockingAWoodOrIronSlotPaysWhatItsLockWindowShowsAndEmptiesIt()
        {
            using (var session = new Session(seed: Seed(hero => Open(hero, ResearchIdType.SelloutSlotUpgrade, 1))))
            {
                OpenWarehouse();
                // Lock items are numbered one above the slot index, so Item3 is slot 2; Item2 is
                // hidden because slot 1 is already open.
                Call(Wood(2) + " ServantEntity.OnLockButtonClick");
                const string Lock = "Canvas/ResourceServantLockInfoWindow";
                Assert.False(Shown(Lock + "/Item2/Button"));
                // An open costs 100 gold per slot index: slot 2 costs 200, so gold goes from 1000
                // to 800.
                Assert.Equal("200", Session.Text(Lock + "/Item3/Button/QuantityText"));
                Call(Lock + " ResourceServantLockInfoWindow.OnItem3Click");
                Session.Until(() => Shown(Wood(2) + "/EmptyButton"));
                Assert.Equal("800", Session.Text("Canvas/Hud/Gold"));
                // Wood slots 4 to 6 also need AS14_AutomaticCratePutter.
                EngineHost.Step();
                Assert.True(Shown(Lock + "/Item4/Button"));
                // The next slot's button shows but stays disabled until that research is held.
                Assert.False(Session.Find<Button>(Lock + "/Item4/Button").interactable);
                Call(Iron(1) + " ServantEntity.OnLockButtonClick");
                // Iron slot 1 costs 100, taking gold from 800 to 700, and the open is stored as
                // the AutoConverterServantSlotIron2 research.
                Assert.Equal("100", Session.Text("Canvas/ConvertServantLockInfoWindow/Item2/Button2/QuantityText"));
                Call("Canvas/ConvertServantLockInfoWindow ConvertServantLockInfoWindow.OnItem2Click2");
                Session.Until(() => Shown(Iron(1) + "/EmptyButton"));
                Assert.Equal("700", Session.Text("Canvas/Hud/Gold"));
                Assert.True(Shown("Canvas/ConvertServantLockInfoWindow/Item3/Button"));
                Assert.Contains(ResearchIdType.AutoConverterServantSlotIron2, session.Hero.Research.Ids);
            }
        }

        [Fact]
        public void S6_OpeningARecipesExtraSlotPaysGoldAndEmptiesTheSlot()
        {
            using (var session = new Session())
            {
                OpenPlank();
                // Product slot 1's lock opens an extra slot of the plank recipe for 100 gold.
                Call(Product(1) + " ServantEntity.OnLockButtonClick");
                Assert.Equal("100", Session.Text("Canvas/ProductServantLockInfoWindow/Item2/Button/QuantityText"));
                Call("Canvas/ProductServantLockInfoWindow ProductServantLockInfoWindow.OnItem2Click");
                Session.Until(() => Shown(Product(1) + "/EmptyButton"));
                Assert.Equal("900", Session.Text("Canvas/Hud/Gold"));
                Assert.True(Shown("Canvas/ProductServantLockInfoWindow/Item3/Button"));
                // The open is stored on the recipe record as ExtraServantSlot1, and item 3 then
                // becomes available.
                Assert.True(session.Hero.Recipes.Single(t => t.Key == "plank").ExtraServantSlot1);
            }
        }

        [Fact]
        public void S7_UpgradingAResearchSlotRaisesItsLevelAndItsCandidates()
        {
            using (var session = new Session())
            {
                OpenResearch();
                Call(Research(0) + " ServantEntity.OnEmptyButtonClick");
                // Before the upgrade the candidates start at level 1.
                Assert.Equal("Researcher 1", Session.Text(Candidate("ResearchServantSlotInfoWindow") + "/NameText"));
                Call("Canvas/ResearchServantSlotInfoWindow ResearchServantSlotInfoWindow.OnUpgradeButtonClick");
                // The upgrade costs 20 research points (50 down to 30), and the next one is priced
                // at 40.
                Session.Until(() => Session.Text("Canvas/ResearchServantSlotInfoWindow/SlotUpgradeButton/QuantityText") == "40");
                Assert.Equal("30", Session.Text("Canvas/Hud/ResearchPoint"));
                // After the upgrade the first candidate is level 2, matching RPointSlotLevels[0]
                // raised to 2.
                Assert.Equal("Researcher 2", Session.Text(Candidate("ResearchServantSlotInfoWindow", 0) + "/NameText"));
                Assert.Equal(2, session.Hero.Research.RPointSlotLevels[0]);
            }
        }

        [Fact]
        public void S8_UpgradingARecipesServantSlotPaysResearchPoints()
        {
            using (var session = new Session())
            {
                OpenPlank();
                Call(Product(0) + " ServantEntity.OnEmptyButtonClick");
                Assert.Equal("Plank", Session.Text("Canvas/ProductServantSlotInfoWindow/TitleText"));
                // The upgrade is paid with the second button, in research points: 50 becomes 30.
                Call("Canvas/ProductServantSlotInfoWindow ProductServantSlotInfoWindow.OnUpgradeButton2Click");
                Session.Until(() => Session.Text("Canvas/ProductServantSlotInfoWindow/SlotUpgradeButton/QuantityText") == "40");
                Assert.Equal("30", Session.Text("Canvas/Hud/ResearchPoint"));
                // Three roles a level, now for levels 2 and 1.
                Assert.NotNull(EngineHost.Find(Candidate("ProductServantSlotInfoWindow", 5)));
                // The level is stored per recipe slot in ServantSlotLevels.
                Assert.Equal(2, session.Hero.Recipes.Single(t => t.Key == "plank").ServantSlotLevels[0]);
            }
        }

        [Fact]
        public void S9_AnOverdueServantIsSyncedAndItsWorkYieldsItsItem()
        {
            // The seed makes the servant unpaused and overdue, so the client must resync it before
            // it can work.
            using (var session = new Session(seed: Seed(hero => hero.Servants[0] = Gatherer(1500, 1, 0, paused: false))))
            {
                OpenWarehouse();
                // The servant's time has passed with no tick answered: it stops until the watchdog syncs it.
                Assert.True(Shown(Wood(0) + "/Working/PauseButton"));
                // Both waits have ten-second timeouts, enough for the watchdog to sync and for one
                // work to finish.
                Session.Until(() => Session.Find<Image>(Wood(0) + "/Working/Gauge").fillAmount > 0, 10);
                Session.Until(() => Session.Text("Canvas/WorkshopWindow/ResourcePage/Wood/Quantity") == "21", 10);
                // One work burns the servant's 1 fuel as gold: 1000 becomes 999, and wood reaches
                // 21.
                Assert.Equal("999", Session.Text("Canvas/Hud/Gold"));
                // After the work the server has moved the next work time into the future.
                Assert.True(session.Hero.Servants[0].NextWorkTime > DateTime.UtcNow);
            }
        }

        [Fact]
        public void OpenButtonsWaitForThePreviousSlotAndTheirResearch()
        {
            using (new Session(seed: Seed(hero =>
            {
                Open(hero, ResearchIdType.S7RecoveryBasicSlot, 1);
                Open(hero, ResearchIdType.S13RecoveryPremiumSlot, 1);
                // Research slots 0 to 2 are at level 1, so slot 3 is the first closed one and
                // slots 4 and 5 wait behind it.
                hero.Research.RPointSlotLevels = new[] { 1, 1, 1, 0, 0, 0 };
                var plank = hero.Recipes.Single(t => t.Key == "plank");
                // Plank's extra slots 1 to 3 are open, leaving slot 4 next.
                plank.ExtraServantSlot1 = plank.ExtraServantSlot2 = plank.ExtraServantSlot3 = true;
                // The recipe record is stored back at its index so the change reaches the list
                // even if the element type is a value type.
                hero.Recipes[hero.Recipes.FindIndex(t => t.Key == "plank")] = plank;
            })))
            {
                OpenResearch();
                Call(Research(3) + " ServantEntity.OnLockButtonClick");
                const string Lock = "Canvas/ResearchServantLockInfoWindow";
                // Item3 (slot 2) is already open, so it has no button.
                Assert.False(Shown(Lock + "/Item3/Button"));
                // Slot 4 is next, but its buttons need S93RecoveryRide.
                Assert.True(Shown(Lock + "/Item4/Button"));
                Assert.False(Session.Find<Button>(Lock + "/Item4/Button").interactable);
                // Slot 5 must wait for slot 4, so its button is hidden, not merely disabled.
                Assert.False(Shown(Lock + "/Item5/Button"));
                // Extra slots 4 and 5 of a recipe need 補助枠拡張２, slots 1 to 3 nothing.
                OpenPlank();
                Call(Product(4) + " ServantEntity.OnLockButtonClick");
                // The button shows but is disabled until the research named above is opened.
                Assert.True(Shown("Canvas/ProductServantLockInfoWindow/Item5/Button2"));
                Assert.False(Session.Find<Button>("Canvas/ProductServantLockInfoWindow/Item5/Button2").interactable);
                // 補助枠拡張２ is opened from the talent list.
                OpenResearch();
                // Opening that research from the fourth talent entry costs 20 research points, so
                // the HUD drop from 50 to 30 marks the server's answer.
                Call("Canvas/HomeWindow/ResearchPage/TalentList/Content/TalentEntry(Clone)[3] TalentEntry.OnOpenButton2Click");
                Session.Until(() => Session.Text("Canvas/Hud/ResearchPoint") == "30");
                OpenPlank();
                Call(Product(4) + " ServantEntity.OnLockButtonClick");
                // Slot 4 costs 400 by the 100-per-slot rule, taking gold from 1000 to 600.
                Assert.Equal("400", Session.Text("Canvas/ProductServantLockInfoWindow/Item5/Button2/QuantityText"));
                Assert.True(Session.Find<Button>("Canvas/ProductServantLockInfoWindow/Item5/Button2").interactable);
                Call("Canvas/ProductServantLockInfoWindow ProductServantLockInfoWindow.OnItem5Click2");
                Session.Until(() => Shown(Product(4) + "/EmptyButton"));
                Assert.Equal("600", Session.Text("Canvas/Hud/Gold"));
            }
        }

        [Fact]
        public void AFirstSlotNotYetOpenedShowsItsLock()
        {
            using (new Session(seed: Seed(hero =>
            {
                // With no servants and only one unrelated research, even the first wood and iron
                // slots are closed.
                hero.Servants.Clear();
                hero.Research.Ids = new[] { ResearchIdType.B20Recovery };
                hero.Research.Levels = new[] { 1 };
            })))
            {
                OpenWarehouse();
                Assert.True(Shown(Wood(0) + "/LockButton"));
                Assert.True(Shown(Iron(0) + "/LockButton"));
                // Building slots from an empty servant list must not throw.
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void AnOpenCostsWhatItsButtonShowsForItsSlotNumber()
        {
            using (var session = new Session(seed: Seed(hero => Open(hero, ResearchIdType.S7RecoveryBasicSlot, 1))))
            {
                OpenResearch();
                Call(Research(2) + " ServantEntity.OnLockButtonClick");
                // Research slot 2 costs 200 gold; the open sets that slot's level to 1 rather than
                // only marking it open.
                Assert.Equal("200", Session.Text("Canvas/ResearchServantLockInfoWindow/Item3/Button/QuantityText"));
                Call("Canvas/ResearchServantLockInfoWindow ResearchServantLockInfoWindow.OnItem3Click");
                Session.Until(() => Session.Text("Canvas/Hud/Gold") == "800");
                Assert.Equal(1, session.Hero.Research.RPointSlotLevels[2]);
            }
        }

        [Fact]
        public void SlotUpgradesCostMoreEachLevelAndStopAtTheMaximum()
        {
            // 100 research points cover both upgrades: 20, then 40.
            using (var session = new Session(seed: Seed(hero => SetItem(hero, "rpoint", 100))))
            {
                OpenWarehouse();
                Call(Wood(0) + " ServantEntity.OnMainButtonClick");
                const string Upgrade = "Canvas/ResourceServantSlotInfoWindow/SlotUpgradeButton";
                Call("Canvas/ResourceServantSlotInfoWindow ResourceServantSlotInfoWindow.OnUpgradeButtonClick");
                // After the first upgrade the next costs 40, and points fall from 100 to 80.
                Session.Until(() => Session.Text(Upgrade + "/QuantityText") == "40");
                Assert.Equal("80", Session.Text("Canvas/Hud/ResearchPoint"));
                Call("Canvas/ResourceServantSlotInfoWindow ResourceServantSlotInfoWindow.OnUpgradeButton2Click");
                // The second upgrade reaches the maximum, so the upgrade button disappears and
                // points fall from 80 to 40.
                Session.Until(() => !Shown(Upgrade));
                Assert.Equal("40", Session.Text("Canvas/Hud/ResearchPoint"));
                // The wood slot 0 level is held as the WoodServantSlotAuto research, now at 3.
                Assert.Equal(3, session.Me.ResearchCenter.Active.GetLevel(ResearchIdType.WoodServantSlotAuto));
            }
        }

        [Fact]
        public void HiringIntoATakenSlotReplacesItsServant()
        {
            // Raising WoodServantSlotAuto to 2 lets slot 0 take a level-2 servant.
            using (var session = new Session(seed: Seed(hero => Open(hero, ResearchIdType.WoodServantSlotAuto, 2))))
            {
                OpenWarehouse();
                Call(Wood(0) + " ServantEntity.OnMainButtonClick");
                // The servant's own level is not offered again.
                Assert.Equal("Gatherer 2", Session.Text(Candidate("ResourceServantSlotInfoWindow") + "/NameText"));
                Call(Candidate("ResourceServantSlotInfoWindow") + " ServantCard.OnHireButtonClick");
                Session.Until(() => Session.Text("Canvas/ResourceServantSlotInfoWindow/ActiveServantCard/NameText") == "Gatherer 2");
                // The hire replaces the slot's servant: the server keeps one servant, now level 2,
                // and the client holds a single one too.
                Assert.Equal(2, session.Hero.Servants.Single().Level);
                Assert.Single(session.Me.ServantCenter.All);
            }
        }

        [Fact]
        public void AMoveIsRefusedWhereASlotIsBelowTheServantsLevel()
        {
            using (var session = new Session(seed: Seed(hero =>
            {
                // Slot 0 is raised to level 2 and given a level-2 servant; slot 1 keeps a level-1
                // servant.
                Open(hero, ResearchIdType.WoodServantSlotAuto, 2);
                hero.Servants[0] = Gatherer(1500, 2, 0);
                hero.Servants.Add(Gatherer(1501, 1, 1));
            })))
            {
                OpenWarehouse();
                // Only OnDragEnd is called: the drop alone is checked, and refused with a message.
                Call($"{Wood(0)} ServantEntity.OnDragEnd {Wood(1)}");
                Assert.Contains(MessageManager.All, t => t.Record.Message == "This slot's level is too low for that servant.");
                // The other way the slot left would be too low for the servant there.
                Call($"{Wood(1)} ServantEntity.OnDragEnd {Wood(0)}");
                Assert.Contains(MessageManager.All, t => t.Record.Message == "The other servant's level is too high for this slot.");
                // A second of running lets any server answer arrive before checking that nothing
                // moved.
                EngineHost.Run(1);
                Assert.Equal(0, session.Hero.Servants.Single(t => t.InstanceId == 1500).SlotNumber);
                Assert.True(Shown(Wood(1) + "/Working"));
            }
        }

        [Fact]
        public void AResearcherWorksForResearchPointsAndARecipesServantForItsRecipe()
        {
            using (var session = new Session())
            {
                OpenResearch();
                Call(Research(0) + " ServantEntity.OnEmptyButtonClick");
                Call(Candidate("ResearchServantSlotInfoWindow") + " ServantCard.OnHireButtonClick");
                // The research gauge filling shows the hired researcher at work; one work raises
                // research points from 50 to 51.
                Session.Until(() => Session.Find<Image>("Canvas/HomeWindow/ResearchServants/ResearchGauge").fillAmount > 0);
                Assert.True(Shown(Research(0) + "/Working"));
                Session.Until(() => Session.Text("Canvas/Hud/ResearchPoint") == "51");
                OpenPlank();
                Call(Product(0) + " ServantEntity.OnEmptyButtonClick");
                // Candidate 2 of the plank slot is the Stoker, which the server stores with
                // ObjectKey plank and the Belly role.
                Call(Candidate("ProductServantSlotInfoWindow", 2) + " ServantCard.OnHireButtonClick");
                Session.Until(() => Shown(Product(0) + "/Working"));
                Assert.Equal("Stoker 1", Session.Text("Canvas/ProductServantSlotInfoWindow/ActiveServantCard/NameText"));
                Assert.Contains(session.Hero.Servants, t => t.ObjectKey == "plank" && t.Role == ServantRoleType.Belly);
            }
        }

        [Fact]
        public void AServantShortOfFuelStopsAndItsSlotShowsTheGoldLack()
        {
            // Gold for one work only.
            using (var session = new Session(seed: Seed(hero =>
            {
                // One gold pays for a single work at fuel 1, after which the servant cannot pay
                // for the next.
                SetItem(hero, "gold", 1);
                // The overdue unpaused gatherer is turned into a plank servant with the Mouth
                // role.
                var servant = Gatherer(1600, 1, 0, paused: false);
                servant.ObjectKey = "plank";
                servant.Role = ServantRoleType.Mouth;
                hero.Servants.Add(servant);
            })))
            {
                OpenPlank();
                // Plank output reaches 4 after the one paid work; the timeout is 15 seconds to
                // cover the sync.
                Session.Until(() => Session.Text("Canvas/WorkshopWindow/RecipePage/RecipeDetail/ProductQuantity") == "4", 15);
                // With gold at 0, the slot shows the gold-lack notice instead of continuing.
                Session.Until(() => Shown(Product(0) + "/GoldLackNoticeButton"), 10);
                Assert.Equal("0", Session.Text("Canvas/Hud/Gold"));
            }
        }
    }
}
