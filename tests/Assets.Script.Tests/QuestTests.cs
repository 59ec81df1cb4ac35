/*
 * Tests that play delivery and defence quests, defeat, resurrection and quitting through the
 * client UI. Each test opens a disposable Session, optionally seeded by an Action<World> that
 * edits the first hero before play. The test then drives components with "path Component.Method
 * argument" strings through Session.Call and polls with Session.Until until the UI or the client
 * centres settle. Finally it checks the client state (session.Me) against the server's copy
 * (session.Hero).
 */
using System;
using System.Linq;
using Assets.Script.Client;
using Assets.Script.Client.Alpha3;
using Assets.Script.DataType;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Assets.Script.Tests
{
    /// <summary>
    /// Delivery and defence quests, losing, resurrecting and ending play (D1-D5, Q1, Q2, L2, L3, H2).
    /// </summary>
    public class QuestTests
    {
        const string Page = "Canvas/HomeWindow/DeliveryPage";
        /// <summary>
        /// Indices of the three delivery rows, and of the matching slots in the hero's
        /// DeliveryQuests list (D5 uses Gear for both).
        /// </summary>
        const int Frame = 0, Gear = 1, Rope = 2;

        /// <summary>
        /// Unity names cloned list rows "(Clone)", and the [index] suffix picks the nth one under
        /// Content.
        /// </summary>
        static string Entry(int index) => $"{Page}/DeliveryList/Content/DeliveryEntry(Clone)[{index}]";

        /// <summary>
        /// Opens the home window on its first tab. It returns only once the third row exists and
        /// reads "Rope", so later lookups of any row find a filled list.
        /// </summary>
        static void OpenDeliveries()
        {
            Session.Call("Canvas/HomeWindow HomeWindow.ShowAndSelectTech None");
            Session.Call("Canvas/HomeWindow/Tab0 Toggle.set_isOn true");
            Session.Until(() => EngineHost.Find(Entry(Rope)) != null && Session.Text(Entry(Rope) + "/ItemPartNameText") == "Rope");
        }

        /// <summary>
        /// Turns an edit of the first user's first hero into a world seed. The world must already
        /// hold at least one user with one hero.
        /// </summary>
        static Action<World> Seed(Action<Hero> change) => world => change(world.Users[0].Heroes[0]);

        /// <summary>
        /// A fight of one second after a second's wait.
        /// </summary>
        static Action<World> Fight(int damage, int durability = 90) => Seed(hero =>
        {
            // Both the quest and the stage are seeded, so a test can predict the outcome. With the
            // default durability of 90 and 5 damage, the stage should drop to 85, as Q1 and Q2
            // expect.
            hero.DefenseQuests[0] = hero.DefenseQuests[0] with { DurationSeconds = 1, TotalDamage = damage };
            hero.Stage.Durability = durability;
        });

        /// <summary>
        /// The key must already be among the hero's items. Otherwise FindIndex returns -1 and the
        /// list indexer throws.
        /// </summary>
        static void SetItem(Hero hero, string key, long quantity)
        {
            var index = hero.Items.FindIndex(t => t.Key == key);
            // Writes a modified copy back into the list rather than changing the element in place.
            hero.Items[index] = hero.Items[index] with { Quantity = quantity };
        }

        [Fact]
        public void D1_AFulfilledDeliveryTakesTheItemsPaysForThemAndWaits()
        {
            using (var session = new Session())
            {
                OpenDeliveries();
                // Frame starts fulfillable and Gear does not, which is what makes the Frame row
                // the one to deliver.
                Assert.True(Session.Find<Button>(Entry(Frame) + "/OpenStateGroup/Root/FulfillButton").interactable);
                Assert.False(Session.Find<Button>(Entry(Gear) + "/OpenStateGroup/Root/FulfillButton").interactable);
                Session.Call(Entry(Frame) + " DeliveryEntry.OnFulfillClick");
                // Waits for both the row's switch to its waiting state and the gold payout to show
                // in the HUD.
                Session.Until(() => EngineHost.Find(Entry(Frame) + "/WaitingStateGroup/Root").activeInHierarchy &&
                                    Session.Text("Canvas/Hud/Gold") == "1,060");
                Assert.False(EngineHost.Find(Entry(Frame) + "/OpenStateGroup/Root").activeInHierarchy);
                // Checks the planks left in stock after the delivery took its items.
                Assert.Equal(1, session.Me.ItemCenter.GetTotalCount("plank", 1));
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void D2_ARerollPaysAndReplacesTheOpenOffersDeliveredOrNot()
        {
            // The first offer is seeded as already delivered, so the test covers rerolling a
            // cleared offer as well as open ones.
            using (var session = new Session(seed: Seed(hero => hero.DeliveryQuests[0] = hero.DeliveryQuests[0] with { Clear = true })))
            {
                OpenDeliveries();
                // Snapshots the instance ids before the reroll. The wait below then ends only when
                // every current offer is new.
                var before = session.Me.DeliveryQuestCenter.All.Select(t => t.Record.InstanceId).ToArray();
                Session.Call(Page + "/DeliveryChangeButton DeliveryChangeButton.OnClick");
                Session.Until(() => session.Me.DeliveryQuestCenter.All.All(t => !before.Contains(t.Record.InstanceId)));
                Assert.Equal(2, session.Me.DeliveryQuestCenter.AllPresenteds.Count());
                // The two HasGold checks together bracket the gold left after paying for the
                // reroll at 950.
                Assert.True(session.Me.ItemCenter.HasGold(950) && !session.Me.ItemCenter.HasGold(951));
            }
        }

        [Fact]
        public void D2_WithoutTheGoldTheRerollButtonIsOff()
        {
            // 49 gold is one short of what the reroll evidently needs. D2 ends with 950 after a
            // single reroll.
            using (new Session(seed: Seed(hero => SetItem(hero, "gold", 49))))
            {
                OpenDeliveries();
                Assert.False(Session.Find<Button>(Page + "/DeliveryChangeButton").interactable);
            }
        }

        [Fact]
        public void D3_ADeliverysNameOpensItsRecipeAndARowWithoutOneTellsSo()
        {
            using (var session = new Session())
            {
                OpenDeliveries();
                Session.Call(Entry(Rope) + " DeliveryEntry.OnNameClick");
                // Rope has no recipe, so clicking its name only posts a notice and the window
                // stays open.
                Assert.Equal("No recipe makes Rope yet.", Session.Text("Canvas/NoticeBoxPanel/Text"));
                Session.Call(Entry(Gear) + " DeliveryEntry.OnNameClick");
                // One engine step passes before the window switch is checked.
                EngineHost.Step();
                Assert.False(EngineHost.Find("Canvas/HomeWindow").activeSelf);
                Assert.Equal("+2 Gear", Session.Text("Canvas/WorkshopWindow/RecipePage/RecipeDetail/Name"));
            }
        }

        [Fact]
        public void D4_AnExpiredDeliveryMakesWayForANewOffer()
        {
            using (var session = new Session(seed: Seed(hero =>
                       hero.DeliveryQuests[0] = hero.DeliveryQuests[0] with { DurationMilliseconds = 1000, CooldownMilliseconds = 500 })))
            {
                var first = session.Me.DeliveryQuestCenter.FindByItemPart(ItemPartType.Frame);
                // Compares object identity: the centre hands back a different quest object once
                // the expired one is replaced.
                Session.Until(() => session.Me.DeliveryQuestCenter.FindByItemPart(ItemPartType.Frame) != first);
                Assert.Single(session.Me.DeliveryQuestCenter.All, t => t.Record.ItemPart == ItemPartType.Frame);
                // The server side drops the expired instance too, not only the client.
                Assert.DoesNotContain(session.Hero.DeliveryQuests, t => t.InstanceId == first.Record.InstanceId);
            }
        }

        [Fact]
        public void D5_ASyncExpiresTheDeliveriesWhoseExpiryWentUntold()
        {
            using (var session = new Session())
            {
                // Missed on both sides: the client's own timer still waits for the old time.
                var quest = session.Me.DeliveryQuestCenter.FindByItemPart(ItemPartType.Gear);
                // Ten seconds in the past, so the quest counts as expired on both sides at once.
                var past = DateTime.UtcNow.AddSeconds(-10);
                // The server's world is edited under a lock on the world object, so the edit
                // cannot interleave with other code that locks the same object.
                lock (session.Server.World)
                    session.Hero.DeliveryQuests[Gear] = session.Hero.DeliveryQuests[Gear] with { ExpireTime = past };
                quest.Record = quest.Record with { ExpireTime = past };
                // The longer wait gives the periodic sync time to notice and replace the quest.
                // The replacement is checked to be fulfillable again.
                Session.Until(() => session.Me.DeliveryQuestCenter.FindByItemPart(ItemPartType.Gear) != quest, 15);
                Assert.True(session.Me.DeliveryQuestCenter.FindByItemPart(ItemPartType.Gear).Fulfillable);
            }
        }

        [Fact]
        public void Q1_TheFightWearsTheStageAndItsEndRaisesDemandAndBringsTheNextQuest()
        {
            using (var session = new Session(seed: Fight(5)))
            {
                // The HUD shows the quest's total damage as soon as the fight starts.
                Session.Until(() => Session.Text("Canvas/Hud/DefenseDamage") == "1. Damage : <color=#FFFFFF>5</color>");
                Session.Until(() => session.Me.DefenseQuestCenter.Active.Record.Stage == 2);
                // 90 durability less 5 damage gives the 85 shown and stored on the server.
                Session.Until(() => Session.Text("Canvas/Hud/Durability/ValueText").StartsWith("85/100"));
                Assert.Equal(85, session.Hero.Stage.Durability);
                // The end of the fight also raised the first recipe's demand, and a notice
                // announces it.
                Assert.Equal(4, session.Me.RecipeCenter.All.First().Record.Demand);
                Assert.Equal("Demand for Frame went up!", Session.Text("Canvas/NoticeBoxPanel/Text"));
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void Q2_ASyncEndsAQuestWhoseEndWentUntold()
        {
            using (var session = new Session(seed: Fight(5)))
            {
                // Nothing watches the fight, so its end is never told.
                Session.Find<DurabilityGaugeUpdater>("Canvas/Hud/Durability").enabled = false;
                // With the gauge updater disabled, only the sync can move the client to stage 2
                // and durability 85.
                Session.Until(() => session.Me.DefenseQuestCenter.Active.Record.Stage == 2, 15);
                Assert.Equal(85, session.Me.StageCenter.Active.Durability);
            }
        }

        [Fact]
        public void L2_AFightTheStageCannotTakeLosesThePlay()
        {
            // 50 damage against a stage left at 10 durability cannot be survived.
            using (var session = new Session(seed: Fight(50, 10)))
            {
                Session.Until(() => EngineHost.Find("Canvas/LosePanel").activeSelf);
                Assert.False(session.Me.Record.Alive);
                // The lose panel then shows the resurrection price of 10.
                Session.Until(() => Session.Text("Canvas/LosePanel/ResurrectionButton/QuantityText") == "10");
            }
        }

        [Fact]
        public void L2_ALethalFightEndToldByTheSyncLosesThePlayToo()
        {
            using (var session = new Session(seed: Fight(50, 10)))
            {
                // As in Q2, the updater is off, so the sync alone has to carry the lethal end to
                // the client.
                Session.Find<DurabilityGaugeUpdater>("Canvas/Hud/Durability").enabled = false;
                Session.Until(() => EngineHost.Find("Canvas/LosePanel").activeSelf, 15);
                Assert.False(session.Me.Record.Alive);
            }
        }

        [Fact]
        public void L3_ResurrectionPaysCashAndRestoresTheStage()
        {
            using (var session = new Session(seed: Seed(hero => hero.Record.Alive = false)))
            {
                // Chosen dead, play begins on the lose panel.
                Assert.True(EngineHost.Find("Canvas/LosePanel").activeSelf);
                // Waits for the price to load before clicking, so the click sees it.
                Session.Until(() => Session.Text("Canvas/LosePanel/ResurrectionButton/QuantityText") == "10");
                Session.Call("Canvas/LosePanel/ResurrectionButton ResurrectionButton.OnClick");
                Session.Until(() => session.Me.Record.Alive && !EngineHost.Find("Canvas/LosePanel").activeSelf);
                // Cash ends at exactly 10 after paying the price of 10, and the stage is back at
                // full durability.
                Assert.True(session.Me.ItemCenter.HasCash(10) && !session.Me.ItemCenter.HasCash(11));
                Assert.Equal(100, session.Me.StageCenter.Active.Durability);
            }
        }

        [Fact]
        public void L3_WithoutTheCashTheShopOpensInstead()
        {
            using (new Session(seed: Seed(hero =>
                   {
                       hero.Record.Alive = false;
                       // Nine cash is one short of the price, so the button sends the player to
                       // the shop.
                       SetItem(hero, "cash", 9);
                   })))
            {
                Session.Call("Canvas/LosePanel/ResurrectionButton ResurrectionButton.OnClick");
                Assert.True(EngineHost.Find("Canvas/ShopWindow").activeSelf);
            }
        }

        [Fact]
        public void H2_PlayEndsEvenWhileDeadAndTheTitleComesBack()
        {
            using (var session = new Session(seed: Seed(hero => hero.Record.Alive = false)))
            {
                // The main button quits even though the lose panel is up.
                Session.Call("Canvas/Hud/MainButton MainButton.OnClick");
                // The first game slot row appearing marks the title screen's return.
                Session.Until(() => EngineHost.Find("Canvas/GameSlotWindow/ListBox/ContentRoot/GameSlotEntry(Clone)[0]") != null);
                Assert.False(GameStateHelper.Ready);
                // Quitting leaves the client not ready and marks the hero offline on the server.
                Assert.False(session.Hero.Record.Online);
            }
        }
    }
}
