/*
 * Drives chat, the shop, music, pause, message boxes, the escape key and the help window through
 * Session taps. Results are checked on screen, in the client's ItemCenter and in the server's Hero
 * records. Comparing the client count with the server count tells a local change apart from one
 * the server stored. Seeds edit the first user's first hero before the server starts, and OpenShop
 * waits for the shop's first page to list an exact set of titles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Script.Client;
using Assets.Script.Client.Alpha3;
using Assets.Script.DataType;
using Assets.Script.Packets;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Assets.Script.Tests
{
    /// <summary>
    /// Chat, shop, pause and settings, help pages (C1-C2, B1-B5, X1-X7).
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// Without an index this names the first page's entry with no [i] suffix; the tests append
        /// [0] or [1] to pick one.
        /// </summary>
        const string Entry = "Canvas/ShopWindow/Page1/ListBox/Content/GoodsEntry(Clone)";

        /// <summary>
        /// Reads the client's own total for the key at level 1, which changes only once the client
        /// has applied a result.
        /// </summary>
        static long Count(Session session, string key) => session.Me.ItemCenter.GetTotalCount(key, 1);

        /// <summary>
        /// Reads the stored server quantity; Single throws if the key is absent or repeated.
        /// </summary>
        static long ServerCount(Session session, string key) => session.Hero.Items.Single(t => t.Key == key).Quantity;

        /// <summary>
        /// Titles come from each GoodsEntry's title text in list order, so comparisons on them
        /// check order as well.
        /// </summary>
        static string[] Titles(int page) => Session.Find<ListBox2>($"Canvas/ShopWindow/Page{page}/ListBox")
            .GetAllEntries<GoodsEntry>().Select(t => t._titleText.text).ToArray();

        static void OpenShop(params string[] page1)
        {
            Session.Call("Canvas/ShopWindow GameObject.SetActive true");
            Session.Until(() => Titles(1).SequenceEqual(page1));
        }

        /// <summary>
        /// A track counts as playing while any audio object exists under AudioSource with its name.
        /// </summary>
        static bool Playing(string music) => AudioManager.FindAllByPath("AudioSource/" + music).Any();

        [Fact]
        public void ChatMessageIsSentAndListedButAnEmptyOneSendsNothing()
        {
            using (var session = new Session())
            {
                Session.Call("Canvas/ChatWindow ChatWindow.OnInputEnd hello all");
                // The HUD chat line only changes once the server has echoed the message.
                Session.Until(() => Session.Text("Canvas/Hud/ChatLine/MessageEntry/MessageText") == "hello all");
                Assert.Contains(EngineHost.GetChildren(EngineHost.Find("Canvas/ChatWindow/ListBox/ContentRoot")),
                    t => t.GetComponent<MessageEntry>()._messageText.text == "hello all");
                Assert.Equal("<Alice>", Session.Text("Canvas/Hud/ChatLine/MessageEntry/NameText"));

                // An empty input must build no packet, leaving the server with its single message.
                Session.Call("Canvas/ChatWindow ChatWindow.OnInputEnd ");
                Assert.Empty(session.Me.Command.BuildPackets());
                Assert.Single(session.Server.World.Messages);
            }
        }

        [Fact]
        public void ChatLineOpensTheChatWindow()
        {
            using (new Session())
            {
                Session.Call("Canvas/Hud/ChatLine ChatLine.OnClick");
                Assert.True(EngineHost.Find("Canvas/ChatWindow").activeSelf);
            }
        }

        [Fact]
        public void OpeningTheShopPlaysShopMusicUntilItCloses()
        {
            // Without a defence quest, whose combat music would come first.
            using (new Session(seed: world => Guest(world).DefenseQuests.Clear()))
            {
                OpenShop("cash.pile", "Gold pouch");
                Session.Until(() => Playing("Market3"));
                Session.Call("Canvas/ShopWindow GameObject.SetActive false");
                Assert.False(Playing("Market3"));
            }
        }

        [Fact]
        public void EachTabListsItsPageLeavingOutGoodsBoughtOnce()
        {
            // Marking cash.pile as bought once drops it from page 1.
            using (new Session(seed: world => world.Users[0].Record.BoughtOnceGoods = new[] { "cash.pile" }))
            {
                OpenShop("Gold pouch");
                Assert.Equal(new[] { "Wood crate" }, Titles(2));
                // The Gold pouch sells for 5 cash; the purchase and refusal tests rely on that
                // price.
                Assert.Equal("5", Session.Text(Entry + "/BuyButton2/QuantityText"));
            }
        }

        [Fact]
        public void RealMoneyGoodsAreNotGrantedUnpaidNorForAReceipt()
        {
            using (var session = new Session())
            {
                OpenShop("cash.pile", "Gold pouch");
                // The store declines the unpaid purchase: nothing is sent.
                Session.Call(Entry + "[0] GoodsEntry.OnClick");
                // A paid receipt goes to the server, which cannot validate it.
                UnityPurchasing.SetPaidForTests(true);
                try
                {
                    Session.Call(Entry + "[0] GoodsEntry.OnClick");
                }
                finally
                {
                    UnityPurchasing.SetPaidForTests(false);
                }
                // Two seconds let any server answer arrive; cash must stay at 20 on both client
                // and server.
                EngineHost.Run(2);
                Assert.Equal(20, Count(session, "cash"));
                Assert.Equal(20, ServerCount(session, "cash"));
            }
        }

        [Fact]
        public void InGameGoodsAreBoughtForCashAfterTheConfirmation()
        {
            using (var session = new Session())
            {
                OpenShop("cash.pile", "Gold pouch");
                // The tap only opens a confirmation box: gold stays 1000 until the first button is
                // pressed.
                Session.Call(Entry + "[1] GoodsEntry.OnClick");
                Assert.Equal(1000, Count(session, "gold"));
                Session.Call("Canvas/MessageBoxPanel(Clone) MessageBoxPanel.OnClickFirst");
                // The Gold pouch adds 500 gold for 5 cash: 1000 becomes 1500 and 20 becomes 15.
                Session.Until(() => Count(session, "gold") == 1500);
                Assert.Equal(15, Count(session, "cash"));
            }
        }

        [Fact]
        public void ShortCashDisablesTheBuyButtonAndTheServerRefusesThePurchase()
        {
            // The item at index 1 is replaced with 3 cash, two short of the 5 price.
            using (var session = new Session(seed: world => Guest(world).Items[1] = new ItemDataRecord { Key = "cash", Level = 1, Quantity = 3, Roles = new[] { ItemRoleType.Cash } }))
            {
                OpenShop("cash.pile", "Gold pouch");
                Session.Until(() => !Session.Find<Button>(Entry + "[1]/BuyButton2").interactable);
                // Tapping and confirming anyway must leave the server's cash and gold unchanged.
                Session.Call(Entry + "[1] GoodsEntry.OnClick");
                Session.Call("Canvas/MessageBoxPanel(Clone) MessageBoxPanel.OnClickFirst");
                EngineHost.Run(2);
                Assert.Equal(3, ServerCount(session, "cash"));
                Assert.Equal(1000, ServerCount(session, "gold"));
            }
        }

        static GameServer.Hero Guest(GameServer.World world) => world.Users[0].Heroes[0];

        [Fact]
        public void AFinishedAdHandsItsRewardToTheCommandWhichSendsNothing()
        {
            using (var session = new Session())
            {
                // The reward field is private, so it is read by reflection.
                var reward = typeof(CharacterCommand).GetField("_adRewardContent", BindingFlags.Instance | BindingFlags.NonPublic);
                AdvertisementManager.Initialize();
                AdvertisementManager.Show(default(ContentType));
                Assert.NotNull(reward.GetValue(session.Me.Command));
                // One frame later the command has taken the reward, so the field is null again.
                EngineHost.Step();
                Assert.Null(reward.GetValue(session.Me.Command));
            }
        }

        [Fact]
        public void PauseShowsThePanelAndFreezesTime()
        {
            using (new Session())
            {
                Session.Call("Canvas/Hud/PauseButton PauseButton.OnClick");
                try
                {
                    Assert.True(EngineHost.Find("Canvas/PausePanel").activeSelf);
                    var now = TimeHelper.Now;
                    // Even after 0.2 seconds of engine time, TimeHelper.Now must not move while
                    // paused.
                    EngineHost.Run(0.2f);
                    Assert.Equal(now, TimeHelper.Now);
                }
                finally
                {
                    // Resuming in finally keeps a failed assertion from leaving time frozen.
                    Session.Call("Canvas/PausePanel/ResumeButton ResumeButton.OnClick");
                }
            }
        }

        [Fact]
        public void ResumeHidesThePanelAndTimeFlowsAgain()
        {
            using (new Session())
            {
                Session.Call("Canvas/Hud/PauseButton PauseButton.OnClick");
                var paused = TimeHelper.Now;
                Session.Call("Canvas/PausePanel/ResumeButton ResumeButton.OnClick");
                Assert.False(EngineHost.Find("Canvas/PausePanel").activeSelf);
                EngineHost.Run(0.1f);
                // After resuming, 0.1 seconds of engine time must move the clock past the paused
                // reading.
                Assert.True(TimeHelper.Now > paused);
            }
        }

        [Fact]
        public void FxToggleSwitchesSoundEffectsOffAndOn()
        {
            using (new Session())
            {
                // The toggle is set through its isOn setter, as a tap would set it.
                Session.Call("Canvas/PausePanel/FxSoundToggle Toggle.set_isOn false");
                AudioManager.PlayClickSound();
                Assert.False(Playing("Button1"));
                Session.Call("Canvas/PausePanel/FxSoundToggle Toggle.set_isOn true");
                AudioManager.PlayClickSound();
                Assert.True(Playing("Button1"));
            }
        }

        [Fact]
        public void MusicFollowsTheDefenceQuestAndTheShop()
        {
            // The quest ends an hour from now, so it is still running and its Main music plays.
            var quest = new DefenseQuestDataRecord { InstanceId = 5, DoneTime = DateTime.UtcNow.AddHours(1), DurationSeconds = 60, MaxPoint = 10, Stage = 1 };
            using (new Session(seed: world => Guest(world).DefenseQuests = new List<DefenseQuestDataRecord> { quest }))
            {
                Session.Until(() => Playing("Main"));
                OpenShop("cash.pile", "Gold pouch");
                Session.Until(() => Playing("Market3") && !Playing("Main"));
                Session.Call("Canvas/ShopWindow GameObject.SetActive false");
                Session.Until(() => Playing("Main") && !Playing("Market3"));
            }
        }

        [Fact]
        public void EachButtonOfABoxRunsItsOwnAnswer()
        {
            // Scene 0 is loaded and Session skips the Ready wait, since no game runs here.
            using (new Session(0))
            {
                var said = "";
                MessageBoxPanel.ShowAbortRetryIgnore("?", () => said += "abort", () => said += "retry");
                // The first button runs the first answer; the Step lets that box close before the
                // next one opens.
                Session.Call("Canvas/MessageBoxPanel(Clone) MessageBoxPanel.OnClickFirst");
                EngineHost.Step();
                // The null first answer checks that only the second button's answer runs.
                MessageBoxPanel.ShowYesNo("?", null, () => said += ",no");
                Session.Call("Canvas/MessageBoxPanel(Clone) MessageBoxPanel.OnClickSecond");
                Assert.Equal("abort,no", said);
            }
        }

        [Fact]
        public void EscapeClosesTheTopWindowThenAsksToQuit()
        {
            using (new Session())
            {
                Session.Call("Canvas/Hud/ChatLine ChatLine.OnClick");
                // The first escape closes the chat window; the second, with no window left, asks
                // to quit.
                EngineHost.PressKey("escape");
                Session.Until(() => !EngineHost.Find("Canvas/ChatWindow").activeSelf);
                EngineHost.PressKey("escape");
                Session.Until(() => EngineHost.Find("Canvas/MessageBoxPanel(Clone)") != null);
                Session.Call("Canvas/MessageBoxPanel(Clone) MessageBoxPanel.OnClickFirst");
                Assert.True(EngineHost.QuitRequested);
            }
        }

        [Fact]
        public void ATipShowsItsNoticeAndConfirmsItsHints()
        {
            using (new Session())
            {
                Session.Call("Canvas/HelpWindow GameObject.SetActive true");
                EngineHost.Run(0.1f);
                Session.Call("Canvas/HelpWindow/TipButton ExplainButton.OnClick");
                Session.Call("Canvas/HelpWindow/Emphasis EmphasisAnimation.Confirm");
                // Confirming the hint shows the notice and records the explain flag for page 1001
                // of help.
                Assert.Equal("Swipe a page to read the next one.", Session.Text("Canvas/NoticeBoxPanel/Text"));
                Assert.False(EngineHost.Find("Canvas/HelpWindow/TipButton/Shining").activeSelf);
                Assert.False(EngineHost.Find("Canvas/HelpWindow/Emphasis").activeSelf);
                Assert.True(Configuration.GetExplainFlag(1001, "help"));
            }
        }

        [Fact]
        public void AShortSwipeSnapsBackAndAQuarterWidthTurnsThePage()
        {
            using (new Session())
            {
                Session.Call("Canvas/HelpWindow GameObject.SetActive true");
                EngineHost.Run(0.1f);
                // A drag of -5 snaps back and leaves page 1 in place; -20 turns to page 2.
                Swipe("Page1", -5);
                Assert.True(EngineHost.Find("Canvas/HelpWindow/Page1").activeSelf);
                Assert.Equal(new Vector3(), EngineHost.Find("Canvas/HelpWindow/Page1").transform.position);
                Swipe("Page1", -20);
                Assert.False(EngineHost.Find("Canvas/HelpWindow/Page1").activeSelf);
                Assert.True(EngineHost.Find("Canvas/HelpWindow/Page2").activeSelf);
                // The page icons mark the current page at full alpha and the others at 0.3.
                Assert.Equal(1f, Session.Find<Image>("Canvas/HelpWindow/PageIcons/Icon[1]").color.a);
                Assert.Equal(0.3f, Session.Find<Image>("Canvas/HelpWindow/PageIcons/Icon[0]").color.a);
            }
        }

        static void Swipe(string page, int x)
        {
            var path = "Canvas/HelpWindow/" + page;
            // The drag begins and ends at 0 and moves only to x in between, so x alone decides
            // whether the page turns.
            Session.Call(path + " Slider.OnDragBegin 0");
            Session.Call($"{path} Slider.OnDrag {x}");
            Session.Call(path + " Slider.OnDragEnd 0");
        }
    }
}
