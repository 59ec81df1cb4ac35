/*
 * Drives the Title scene through the engine host and checks sign-in for each platform, the
 * character slot rows, character creation and deletion, and the return from play back to the
 * title. Each test opens Session(0), which stops at the title. SignIn then taps a button and waits
 * until user data has arrived and the slot rows are visible. Widgets are addressed by hierarchy
 * path, and "(Clone)[n]" picks the nth spawned row. Session.Call takes "path Component.Method
 * args" and runs that handler the way a tap would. Some checks go past the UI: they read
 * Configuration, the server's world, or the saved settings file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Assets.Script.Client;
using Assets.Script.Core;
using Assets.Script.Client.Title;
using Assets.Script.DataType;
using Assets.Script.Packets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Assets.Script.Tests
{
    /// <summary>
    /// The Title scene: sign-ins, the character slots and the way into play (T1-T9).
    /// </summary>
    public class TitleTests
    {
        const string Rows = "Canvas/GameSlotWindow/ListBox/ContentRoot";
        /// <summary>
        /// Rows are spawned from a prefab, so each one carries the "(Clone)" suffix, and an index
        /// such as "[2]" picks the third row.
        /// </summary>
        const string Entry = Rows + "/GameSlotEntry(Clone)";
        const string Account = "Canvas/SignIn/FacebookSettingButton";
        const string Create = "Canvas/NewCharacterNameWindow/CharacterCreateButton";

        /// <summary>
        /// Waits for the sign-in buttons, taps one and waits until the sign-in has ended.
        /// </summary>
        static void SignIn(string button = "FacebookSettingButton")
        {
            Session.Until(() => EngineHost.Find("Canvas/SignIn").activeSelf);
            // The button's own component shares the button's name, so the call string takes the
            // form "Canvas/SignIn/X X.OnClick".
            Session.Call($"Canvas/SignIn/{button} {button}.OnClick");
            WaitForSignIn();
        }

        /// <summary>
        /// Sign-in counts as finished only when nothing is waiting on "WaitForUserData" and the
        /// slot rows are in the active hierarchy, so a half-loaded list never passes.
        /// </summary>
        static void WaitForSignIn() =>
            Session.Until(() => !Awaiter.IsWaiting("WaitForUserData") && EngineHost.Find(Rows).activeInHierarchy);

        /// <summary>
        /// The name of each row's character, "" for an empty row.
        /// </summary>
        static string[] Names() => EngineHost.GetChildren(EngineHost.Find(Rows))
            .Select(t => t.GetComponent<GameSlotEntry>().ActiveCharacter?.Record.Name ?? "").ToArray();

        [Fact]
        public void T1_AGuestSignsInAsTheWorldsGuest()
        {
            using (new Session(0))
            {
                SignIn();
                Assert.Equal(PlatformType.Guest, Configuration.Platform);
                Assert.Equal("guest-1", Configuration.Token);
                // The seeded guest's session id is "u1".
                Assert.Equal("u1", UserManager.Me.Record.SessionId);
            }
        }

        [Fact]
        public void T2_FacebookSignInMakesANewUser()
        {
            using (var session = new Session(0))
            {
                SignIn("FacebookLogin");
                Assert.Equal(PlatformType.Facebook, Configuration.Platform);
                Assert.StartsWith("fb-", Configuration.Token);
                // A new Facebook user is added to the end of the world's user list, and that user
                // holds the token the client saved.
                Assert.Equal(Configuration.Token, session.Server.World.Users.Last().Token);
                // A user with no characters still gets three rows, all empty.
                Assert.Equal(new[] { "", "", "" }, Names());
            }
        }

        [Fact]
        public void T3_GooglePlayGamesSignInMakesANewUser()
        {
            using (var session = new Session(0))
            {
                SignIn("GoogleLogin");
                Assert.Equal(PlatformType.Google, Configuration.Platform);
                Assert.StartsWith("gpg-", Configuration.Token);
                Assert.Equal(PlatformType.Google, session.Server.World.Users.Last().Platform);
            }
        }

        [Fact]
        public void T4_TheAccountButtonFollowsThePlatformSignedIn()
        {
            using (var session = new Session(0))
            {
                Session.Until(() => EngineHost.Find("Canvas/SignIn").activeSelf);
                // Before any sign-in the account button reads "Logout". After the Facebook sign-in
                // it reads "Sign in with Facebook".
                Assert.Equal("Logout", Session.Text(Account + "/Text"));
                SignIn("FacebookLogin");
                Assert.Equal("Sign in with Facebook", Session.Text(Account + "/Text"));
                var token = Configuration.Token;
                // The token and the user count are kept so the second sign-in can be shown to
                // reuse the same user.
                var users = session.Server.World.Users.Count;

                // A Facebook account signs in through Facebook again, as the same user.
                Session.Call(Account + " FacebookSettingButton.OnClick");
                WaitForSignIn();
                Assert.Equal(token, Configuration.Token);
                Assert.Equal(users, session.Server.World.Users.Count);
            }
        }

        [Fact]
        public void T5_OneRowPerCharacterThenEmptyRowsUpToTheMaximum()
        {
            using (new Session(0))
            {
                SignIn();
                // Name and number sit on two lines, so the expected text joins them with
                // Environment.NewLine.
                Assert.Equal("Alice" + Environment.NewLine + "#1001", Session.Text(Entry + "[0]/UsedRoot/NameText"));
                // A character that has never played shows zero days and 00:00:00.
                Assert.Equal("Played 0d" + Environment.NewLine + "00:00:00", Session.Text(Entry + "[0]/UsedRoot/CreateTimeText"));
                Assert.Equal("Alive", Session.Text(Entry + "[0]/UsedRoot/StatusText"));
                // The third row is empty, so its EmptyRoot is shown and its UsedRoot is hidden.
                Assert.True(EngineHost.Find(Entry + "[2]/EmptyRoot").activeSelf);
                Assert.False(EngineHost.Find(Entry + "[2]/UsedRoot").activeSelf);
                Assert.Equal(new[] { "Alice", "Dave", "" }, Names());
            }
        }

        [Fact]
        public void T6_ANewCharacterNeedsANameAndIsPlayed()
        {
            using (var session = new Session(0))
            {
                SignIn();
                // Create is tapped on the empty third row, and the name window opens with its
                // create button off because no name is typed yet.
                Session.Call(Entry + "[2] GameSlotEntry.OnCreateClick");
                Assert.False(Session.Find<Button>(Create).interactable);
                // Sent anyway, an empty name is refused by the server.
                Session.Call(Create + " CharacterCreateButton.OnClick");

                Session.Type("Canvas/NewCharacterNameWindow/InputField", "Bob");
                // The value-changed handler is called directly with the typed text, so the
                // button's state is worked out again from "Bob".
                Session.Call(Create + " CharacterCreateButton.OnValueChanged Bob");
                Assert.True(Session.Find<Button>(Create).interactable);
                Session.Call(Create + " CharacterCreateButton.OnClick");
                Session.Until(() => GameStateHelper.Ready);
                Assert.Equal("Bob", session.Me.Record.Name);
                // The new hero is added after the two existing ones, in the slot that was tapped.
                Assert.Equal(new[] { "Alice", "Dave", "Bob" }, session.Server.World.Users[0].Heroes.Select(t => t.Record.Name));
            }
        }

        [Fact]
        public void T7_PlayIsEnteredAgainAfterReturningFromIt()
        {
            using (var session = new Session(0))
            {
                SignIn();
                Session.Call(Entry + "[0] GameSlotEntry.OnStartClick");
                Session.Until(() => GameStateHelper.Ready);
                Assert.Equal("Alice#1001", Session.Text("Canvas/Hud/CharacterName"));
                // Play runs for 1.5 engine seconds, so some play time has passed before the return
                // to the title.
                EngineHost.Run(1.5f);

                Session.Call("Canvas/Hud/MainButton MainButton.OnClick");
                Session.Until(() => EngineHost.Find(Entry + "[0]") != null);
                // session.Hero is the server's copy, and going back to the title marks it offline.
                Assert.False(session.Hero.Record.Online);
                // The slot counts the time played.
                Assert.InRange(session.Hero.Record.PlayTimeSeconds, 1, 9);
                Assert.Equal($"Played 0d{Environment.NewLine}00:00:0{session.Hero.Record.PlayTimeSeconds}", Session.Text(Entry + "[0]/UsedRoot/CreateTimeText"));

                // The second play keeps its watchdog: a behaviour nothing runs is synced away.
                session.Hero.Record.CurrentBehavior = CharacterBehaviorType.Gather;
                session.Hero.Record.CurrentBehaviorTime = DateTime.UtcNow.AddMinutes(5);
                Session.Call(Entry + "[0] GameSlotEntry.OnStartClick");
                Session.Until(() => GameStateHelper.Ready);
                // The synced Gather shows first. The watchdog must then clear it, as it did on the
                // first play.
                Assert.Equal(CharacterBehaviorType.Gather, session.Me.Record.CurrentBehavior);
                Session.Until(() => session.Me.Record.CurrentBehavior != CharacterBehaviorType.Gather, 15);
            }
        }

        [Fact]
        public void X3_TheSoundSettingChangedOnTheTitleIsSavedOnQuit()
        {
            using (new Session(0))
            {
                // The sound toggle is turned off on the title, and quitting writes the settings
                // file.
                Session.Call("Canvas/FxSoundToggle FxSoundToggle.OnValueChanged false");
                EngineHost.Quit();
                // The in-memory value is set back to true, so the check below can only pass if the
                // file itself holds "False".
                Configuration.FxSound = true;
                // The file is read back as Configuration.Saved, whose Booleans entries hold keys
                // and values as strings. A bool written as text reads "False".
                using (var reader = new StreamReader(Path.Combine(Application.persistentDataPath, "Configuration.xml")))
                    Assert.Contains(((Configuration.Saved)new XmlSerializer(typeof(Configuration.Saved)).Deserialize(reader)).Booleans,
                        t => t.Key == "FxSound" && t.Value == "False");
            }
        }

        [Fact]
        public void T8_ADeletedCharacterLeavesAnEmptyRow()
        {
            using (var session = new Session(0))
            {
                SignIn();
                Session.Call(Entry + "[0] GameSlotEntry.OnDeleteClick");
                // The confirm text joins the name and the warning with Environment.NewLine.
                Assert.Equal("Delete Alice#1001?" + Environment.NewLine + "This cannot be undone.",
                    Session.Find<MessageBoxPanel>("Canvas/MessageBoxPanel(Clone)")._contentText.text);
                Session.Call("Canvas/MessageBoxPanel(Clone) MessageBoxPanel.OnClickFirst");
                // Deleting Alice moves Dave up to the first row and leaves two empty rows. The
                // wait runs until the server's reply has refreshed the list.
                Session.Until(() => Names().SequenceEqual(new[] { "Dave", "", "" }));
                Assert.Equal(new[] { "Dave" }, session.Server.World.Users[0].Heroes.Select(t => t.Record.Name));
            }
        }

        [Fact]
        public void T9_TheNewNoticeBadgeShowsUntilHidden()
        {
            using (new Session(0))
            {
                SignIn();
                Assert.True(EngineHost.Find("Canvas/NewIconImage").activeSelf);
                Session.Call("Canvas/NewIconImage NewIconImage.Hide");
                Assert.False(EngineHost.Find("Canvas/NewIconImage").activeSelf);
            }
        }

        /// <summary>
        /// The device's language, as its settings file would give it.
        /// </summary>
        static void SetLanguage(string code) =>
            ((PropertyBag)typeof(Configuration).GetProperty("Values", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Add("LanguageCode", code);

        [Fact]
        public void ALanguageTheServerLacksFallsBackToEnglish()
        {
            SetLanguage("ko-KR");
            try
            {
                using (new Session(0))
                {
                    Session.Until(() => EngineHost.Find("Canvas/SignIn").activeSelf);
                    // With ko-KR set, the cost key still gives the English "Free".
                    Assert.Equal("Free", LocaleStringManager.Table["$c_costfree"]);
                }
            }
            finally
            {
                // Configuration is shared static state, so English is restored even when the
                // assertions fail. Without this, later tests would start in Korean.
                SetLanguage("en-US");
            }
        }

        [Fact]
        public void AnOutdatedClientIsSentToItsStorePage()
        {
            using (new Session(0))
            {
                // A failed LoginReply with Result "-2" is handed straight to its packet handler's
                // failure path. No server round trip is made.
                PacketHandler.Create(new LoginReply { Result = "-2" }, Log.Instance).DoWhenFailed();
                Session.Call("Canvas/MessageBoxPanel(Clone) MessageBoxPanel.OnClickFirst");
                Assert.True(EngineHost.QuitRequested);
                // Confirming the message box both asks the engine to quit and opens the store page
                // for the local player's app id.
                Assert.Equal("market://details?id=local.player", EngineHost.OpenedUrl);
            }
        }
    }
}
