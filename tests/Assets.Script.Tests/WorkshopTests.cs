/*
 * Exercises the workshop's recipe list and detail panel and the warehouse's resource page through
 * HUD taps, then checks the client's display against the server hero's data. Each test opens a
 * default Session already in play. The test may pass in a seed that changes the first user's first
 * hero before the client starts. OpenWorkshop waits until all three recipe rows are listed, and
 * OpenDetail picks one row and steps the engine so the detail panel is filled in. The later tests
 * cover materials held during forging, demand sorting after a sale, and the level view staying
 * where it was while a recipe runs.
 */
using System.Linq;
using Assets.Script.Client;
using Assets.Script.DataType;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Assets.Script.Tests
{
    /// <summary>
    /// The workshop and the warehouse (W1-W8, I1, I2, H3, H4), then the rules they rest on.
    /// </summary>
    public class WorkshopTests
    {
        const string Window = "Canvas/WorkshopWindow";
        /// <summary>
        /// Every detail widget lives under this path, for example "/Name", "/Demand" and
        /// "/Materials/Wood/Quantity".
        /// </summary>
        const string Detail = Window + "/RecipePage/RecipeDetail";
        const string Resources = Window + "/ResourcePage";

        // Learned recipes come first, then by name: +2 Gear, Plank, Rope.
        const int Gear = 0, Plank = 1, Rope = 2;

        /// <summary>
        /// Rows are spawned clones, and "[index]" picks the row at that position in the current
        /// sort.
        /// </summary>
        static string Entry(int index) => $"{Window}/RecipePage/RecipeTable/Content/RecipeEntry(Clone)[{index}]";

        /// <summary>
        /// The title text carries rich-text tags, so checks either compare the whole string or use
        /// Contains.
        /// </summary>
        static string Title(int index) => Session.Text(Entry(index) + "/TitleText");

        static bool Interactable(string path) => Session.Find<Button>(path).interactable;

        static void OpenWorkshop()
        {
            Session.Call("Canvas/Hud/WorkshopButton WorkshopButton.OnClick");
            // The wait ends only once the third row exists and is titled Rope. This means the list
            // is complete and in its default order.
            Session.Until(() => EngineHost.Find(Entry(Rope)) != null && Title(Rope).Contains("Rope"));
        }

        static void OpenDetail(int index)
        {
            OpenWorkshop();
            Session.Call(Entry(index) + " RecipeEntry.OnClick");
            // Two engine steps let the detail panel take in the chosen recipe before any assertion
            // reads its text.
            EngineHost.Step();
            EngineHost.Step();
        }

        /// <summary>
        /// Wraps a change to the first user's first hero as a world seed for Session.
        /// </summary>
        static System.Action<World> Seed(System.Action<Hero> change) => world => change(world.Users[0].Heroes[0]);

        static void SetItem(Hero hero, string key, long quantity)
        {
            // A missing key makes FindIndex return -1, and the indexer then throws.
            var index = hero.Items.FindIndex(t => t.Key == key);
            var item = hero.Items[index];
            item.Quantity = quantity;
            // The entry is copied, changed and stored back at the same index, so the new quantity
            // holds even if entries are value types.
            hero.Items[index] = item;
        }

        [Fact]
        public void W1_RecipesAreListedLearnedFirstAndSortedByTheChosenColumn()
        {
            using (new Session())
            {
                OpenWorkshop();
                // Learned recipes have a black title and unlearned ones a white title. Here Gear
                // is learned and Rope is not.
                Assert.Equal("<Color=#000000FF>+2 Gear</Color>", Title(0));
                Assert.Equal("<Color=#FFFFFFFF>Rope</Color>", Title(2));
                // Recipes needing wood first; the price column adds the price to the name.
                Session.Call($"{Window}/RecipePage/RecipeTable RecipeTable.OnToggle7 true");
                Assert.Contains("Plank", Title(0));
                Session.Call($"{Window}/RecipePage/RecipeTable RecipeTable.OnToggle10 true");
                // With the price column chosen, the title wraps the name in a Size tag and adds
                // the price, 120 for +2 Gear.
                Assert.Equal("<Color=#000000FF><Size=20>+2 Gear</Size> 120</Color>", Title(0));
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void W2_AFavouriteComesFirstAndIsKept()
        {
            using (var session = new Session())
            {
                OpenWorkshop();
                // A tap on the star: the toggle flips and runs the handler wired to it.
                Session.Call(Entry(Rope) + "/FavoriteToggle Toggle.set_isOn true");
                Session.Call(Entry(Rope) + " RecipeEntry.OnFavoriteValueChanged true");
                Assert.Contains("Rope", Title(0));
                // The favourite is saved in Configuration under the number 1001 and the recipe key
                // "rope".
                Assert.True(Configuration.GetFavoriteRecipeFlag(1001, "rope"));
                Session.Call(Entry(0) + "/FavoriteToggle Toggle.set_isOn false");
                Session.Call(Entry(0) + " RecipeEntry.OnFavoriteValueChanged false");
                // Un-starring the first row, which is now Rope, sends Rope back to its place after
                // the learned recipes.
                Assert.Contains("Rope", Title(2));
                Assert.False(Configuration.GetFavoriteRecipeFlag(1001, "rope"));
            }
        }

        [Fact]
        public void W3_TheDetailShowsTheChosenRecipe()
        {
            using (var session = new Session())
            {
                OpenDetail(Plank);
                Assert.Equal("plank", session.Me.RecipeCenter.Active.Record.Key);
                Assert.Equal("Plank", Session.Text(Detail + "/Name"));
                // Plank shows a demand of 3 out of 10. It sells for 30, makes 3 and needs 2 wood,
                // and no iron slot is shown.
                Assert.Equal("3/10", Session.Text(Detail + "/Demand"));
                Assert.Equal("00:03", Session.Text(Detail + "/ForgingTime"));
                Assert.Equal("30", Session.Text(Detail + "/SellPrice"));
                Assert.Equal("3", Session.Text(Detail + "/ProductQuantity"));
                Assert.Equal("2", Session.Text(Detail + "/Materials/Wood/Quantity"));
                Assert.False(EngineHost.Find(Detail + "/Materials/Iron").activeSelf);
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void W4_LevelButtonsStepTheShownLevelWithinTheReachedOne()
        {
            using (new Session())
            {
                OpenDetail(Gear);
                // The detail opens on +2 Gear, the highest level reached, so the up and last
                // buttons are off.
                Assert.False(Interactable(Detail + "/LevelUp"));
                Assert.False(Interactable(Detail + "/LevelLast"));
                Session.Call(Detail + "/LevelDown RecipeLevelDown.OnClick");
                EngineHost.Step();
                Assert.Equal("Gear", Session.Text(Detail + "/Name"));
                // One step down shows the plain Gear level, with durability 12 and a price of 80.
                // It is the lowest level, so the down and first buttons turn off.
                Assert.Equal("12", Session.Text(Detail + "/Durability"));
                Assert.Equal("80", Session.Text(Detail + "/SellPrice"));
                Assert.False(Interactable(Detail + "/LevelDown"));
                Assert.False(Interactable(Detail + "/LevelFirst"));
                Session.Call(Detail + "/LevelLast RecipeLevelLast.OnClick");
                EngineHost.Step();
                // The last button jumps back to the reached level, whose forge time is 00:04.
                Assert.Equal("+2 Gear", Session.Text(Detail + "/Name"));
                Assert.Equal("00:04", Session.Text(Detail + "/ForgingTime"));
            }
        }

        [Fact]
        public void W5_LearningPaysResearchPointsAndOffersForging()
        {
            using (var session = new Session())
            {
                OpenDetail(Rope);
                Assert.True(EngineHost.Find(Detail + "/Learn").activeSelf);
                Assert.False(EngineHost.Find(Detail + "/Forge").activeSelf);
                // Learning Rope costs 10 research points. The HUD then drops from 50 to 40, and
                // the Learn button gives way to Forge.
                Assert.Equal("10", Session.Text(Detail + "/Learn/QuantityText"));
                Session.Call(Detail + "/Learn RecipeLearn.OnClick");
                Session.Until(() => EngineHost.Find(Detail + "/Forge").activeSelf);
                Assert.False(EngineHost.Find(Detail + "/Learn").activeSelf);
                Assert.Equal("40", Session.Text("Canvas/Hud/ResearchPoint"));
                Assert.True(session.Hero.Recipes.Single(t => t.Key == "rope").Learned);
            }
        }

        [Fact]
        public void W5_TooFewResearchPointsLeaveLearningOff()
        {
            // With 9 research points, one short of Rope's cost of 10, both learn buttons stay off.
            using (new Session(seed: Seed(hero => SetItem(hero, "rpoint", 9))))
            {
                OpenDetail(Rope);
                Assert.False(Interactable(Detail + "/Learn"));
                Assert.False(Interactable(Detail + "/Learn2"));
            }
        }

        [Fact]
        public void W6_ForgingMakesTheProductAndRaisesTheRecipesExperience()
        {
            using (var session = new Session())
            {
                OpenDetail(Plank);
                Session.Call(Detail + "/Forge ItemForge.OnClick");
                Session.Until(() => Session.Text("Canvas/CharacterActionObject/ProgressText").StartsWith("Forging Plank ("));
                // One forge cycle adds one plank to the 3 shown before, giving 4. It raises the
                // experience to 1 of 10 and takes 2 wood on the server, from 20 down to 18.
                Session.Until(() => Session.Text(Detail + "/ProductQuantity") == "4");
                Assert.Equal("1 / 10", Session.Text(Detail + "/Exp"));
                Assert.Equal("4", Session.Text(Entry(Plank) + "/QuantityValueText"));
                Assert.Equal(18, session.Hero.Items.Single(t => t.Key == "wood").Quantity);
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void W7_SellingTurnsAProductIntoGold()
        {
            using (var session = new Session())
            {
                OpenDetail(Plank);
                Session.Call(Detail + "/Sell ItemSell.OnClick");
                // Selling one plank at 30 takes gold from 1,000 to 1,030 and demand from 3 to 2.
                Session.Until(() => Session.Text("Canvas/Hud/Gold") == "1,030");
                Session.Until(() => Session.Text(Detail + "/Demand") == "2/10");
                // The server's plank stack also drops from 3 to 2.
                Assert.Equal(2, session.Hero.Items.Single(t => t.Key == "plank").Quantity);
            }
        }

        [Fact]
        public void W8_SupplyingRaisesTheStagesDurability()
        {
            using (var session = new Session())
            {
                OpenDetail(Plank);
                Session.Call(Detail + "/Supply ItemSupply.OnClick");
                // Supplying one plank raises the active stage's durability to 95 and takes one
                // plank from the server's stack.
                Session.Until(() => session.Me.StageCenter.Active.Record.Durability == 95);
                Assert.Equal(2, session.Hero.Items.Single(t => t.Key == "plank").Quantity);
            }
        }

        [Fact]
        public void W8_AFullStageShowsTheNoticeAndSuppliesNothing()
        {
            using (var session = new Session(seed: Seed(hero => hero.Stage.Durability = 100)))
            {
                OpenDetail(Plank);
                Session.Call(Detail + "/Supply ItemSupply.OnClick");
                EngineHost.Step();
                // A stage already at 100 shows the notice after one step. The server's hero is
                // back at Rest after a one-second run.
                Assert.Equal("The stage is already at full durability.", Session.Text("Canvas/NoticeBoxPanel/Text"));
                EngineHost.Run(1);
                Assert.Equal(CharacterBehaviorType.Rest, session.Hero.Record.CurrentBehavior);
            }
        }

        [Fact]
        public void I1_GatheringAddsToTheResource()
        {
            using (new Session())
            {
                Session.Call("Canvas/Hud/WarehouseButton WarehouseButton.OnClick");
                Session.Call(Resources + "/Wood/Gather GatherButton.OnClick");
                // Gathering adds one wood to the 20 shown before, and the progress text names the
                // resource.
                Session.Until(() => Session.Text(Resources + "/Wood/Quantity") == "21");
                Assert.StartsWith("Gathering Wood (", Session.Text("Canvas/CharacterActionObject/ProgressText"));
            }
        }

        [Fact]
        public void I2_ConvertingTakesTheResourceAndResearchPoints()
        {
            using (new Session())
            {
                Session.Call("Canvas/Hud/WarehouseButton WarehouseButton.OnClick");
                EngineHost.Step();
                // The convert amount starts at 1.
                Assert.Equal("1", Session.Text(Resources + "/ConvertQuantity"));
                Session.Call(Resources + "/Wood/Convert ItemConvert.OnClick");
                // The unit and the points are held at once, then paid when the cycle ends.
                Session.Until(() => Session.Text(Resources + "/Wood/Quantity") == "18");
                // Once the cycle's cost is held, the panel reads 18 wood and the HUD 45 research
                // points, down from 20 and 50. Gold goes up by 1 when the cycle ends.
                Assert.Equal("45", Session.Text("Canvas/Hud/ResearchPoint"));
                Session.Until(() => Session.Text("Canvas/Hud/Gold") == "1,001");
            }
        }

        [Fact]
        public void H3_CancelStopsTheRunningActionAndTheServerRests()
        {
            using (var session = new Session())
            {
                Session.Call("Canvas/Hud/WarehouseButton WarehouseButton.OnClick");
                Session.Call(Resources + "/Wood/Convert ItemConvert.OnClick");
                Session.Until(() => EngineHost.Find("Canvas/CharacterActionObject").activeSelf);
                Session.Call("Canvas/CharacterActionObject CharacterActionObject.OnCancel");
                // Cancel hides the action panel at once. The wait then runs until the client has
                // synced Rest.
                Assert.False(EngineHost.Find("Canvas/CharacterActionObject").activeSelf);
                Session.Until(() => session.Me.Record.CurrentBehavior == CharacterBehaviorType.Rest);
                // The held unit and points are free again, and no cycle ended.
                Assert.Equal("20", Session.Text(Resources + "/Wood/Quantity"));
                Assert.Equal("50", Session.Text("Canvas/Hud/ResearchPoint"));
                Assert.Equal(CharacterBehaviorType.Rest, session.Hero.Record.CurrentBehavior);
            }
        }

        [Fact]
        public void H4_TheHudButtonsOpenTheWorkshopOnItsTabs()
        {
            using (new Session())
            {
                Session.Call("Canvas/Hud/WarehouseButton WarehouseButton.OnClick");
                Assert.True(EngineHost.Find(Resources).activeInHierarchy);
                Assert.False(EngineHost.Find(Window + "/RecipePage").activeSelf);
                Session.Call("Canvas/Hud/WorkshopButton WorkshopButton.OnClick");
                Assert.True(EngineHost.Find(Window + "/RecipePage").activeInHierarchy);
                Assert.False(EngineHost.Find(Resources).activeSelf);
                // The workshop button also sets the tab toggles, so the recipe tab is on and the
                // resource tab is off.
                Assert.True(Session.Find<Toggle>(Window + "/RecipeTab").isOn);
                Assert.False(Session.Find<Toggle>(Window + "/ResourceTab").isOn);
            }
        }

        [Fact]
        public void ForgingHoldsItsMaterialsEachCycleAndRestsWhenTheyRunOut()
        {
            // Enough iron for two gears.
            using (var session = new Session(seed: Seed(hero => SetItem(hero, "iron", 4))))
            {
                OpenDetail(Gear);
                Session.Call(Detail + "/Forge ItemForge.OnClick");
                Session.Call("Canvas/Hud/WarehouseButton WarehouseButton.OnClick");
                // Held while the cycle runs, though the server still has them.
                Session.Until(() => Session.Text(Resources + "/Iron/Quantity") == "2");
                Assert.Equal("9", Session.Text(Resources + "/Coal/Quantity"));
                Session.Until(() => session.Me.Record.CurrentBehavior == CharacterBehaviorType.Rest, 15);
                // Two cycles use all 4 iron, so the job rests with two gears at level 2. The coal
                // has dropped to 8 on both sides.
                Assert.Equal(2, session.Me.ItemCenter.GetTotalCount("gear", 2));
                // Nothing is left held once the job rests.
                Assert.Equal("0", Session.Text(Resources + "/Iron/Quantity"));
                Assert.Equal("8", Session.Text(Resources + "/Coal/Quantity"));
                Assert.Equal(8, session.Hero.Items.Single(t => t.Key == "coal").Quantity);
                Assert.False(EngineHost.Find("Canvas/CharacterActionObject").activeSelf);
            }
        }

        [Fact]
        public void SellingTakesDemandAndTheDemandColumnFollowsIt()
        {
            using (var session = new Session(seed: Seed(hero =>
            {
                var plank = hero.Recipes.Single(t => t.Key == "plank");
                plank.Demand = 4;
                // The changed recipe entry is stored back at its own index, like SetItem, so the
                // seeded demand of 4 holds.
                hero.Recipes[hero.Recipes.FindIndex(t => t.Key == "plank")] = plank;
            })))
            {
                OpenDetail(Plank);
                Session.Call($"{Window}/RecipePage/RecipeTable RecipeTable.OnToggle1 true");
                // Sorting by demand puts Plank first while its demand of 4 is the highest.
                Assert.Contains("Plank", Title(0));
                Session.Call(Detail + "/Sell ItemSell.OnClick");
                // At 3 each the name decides.
                Session.Until(() => Title(0).Contains("Gear"));
                // After one sale Plank's demand is 3, which ties with Gear. Gear's name sorts
                // first, so Plank moves to the second row.
                Assert.Equal("3", Session.Text(Entry(1) + "/DemandValueText"));
                // The demand gauge is filled to demand over maximum, 3/10 = 0.3, checked to three
                // decimal places.
                Assert.Equal(0.3f, Session.Find<Image>(Detail + "/DemandGauge").fillAmount, 3);
            }
        }

        [Fact]
        public void AStepBackInLevelStaysWhileTheRecipeChangesAndReopeningShowsTheReachedLevel()
        {
            using (var session = new Session())
            {
                OpenDetail(Gear);
                Session.Call(Detail + "/LevelDown RecipeLevelDown.OnClick");
                Session.Call(Detail + "/Forge ItemForge.OnClick");
                // The detail stays on the plain Gear level while forging runs and its experience
                // rises to 1 of 10.
                Session.Until(() => Session.Text(Detail + "/Exp") == "1 / 10", 10);
                Assert.Equal("Gear", Session.Text(Detail + "/Name"));
                // The level view shows the stacks of its own level.
                Assert.Equal("0", Session.Text(Detail + "/ProductQuantity"));
                Session.Call("Canvas/CharacterActionObject CharacterActionObject.OnCancel");
                Session.Call($"{Window} WorkshopWindow.ShowRecipe");
                // ShowRecipe clears the active recipe, so choosing Gear again opens it fresh.
                Assert.Null(session.Me.RecipeCenter.Active);
                Session.Call(Entry(Gear) + " RecipeEntry.OnClick");
                EngineHost.Step();
                Assert.Equal("+2 Gear", Session.Text(Detail + "/Name"));
                // The reopened detail goes back to the reached +2 Gear, where the newly forged
                // gear shows as 1.
                Assert.Equal("1", Session.Text(Detail + "/ProductQuantity"));
            }
        }
    }
}
