/*
 * Drives a session that starts straight in play and checks what the Main scene sets up for the
 * guest account: the HUD, the token, the starting iron and the hero marked online. The tests also
 * cover the idle ping and pong, the watchdog that clears a behaviour the client cannot run, and
 * the chat poll. Each test opens a Session in a using block, so the fake world and engine are
 * disposed before the next test. Session.Until polls a condition, and its optional second argument
 * gives a longer limit.
 */
using System.Linq;
using Assets.Script.Client;
using Assets.Script.DataType;
using Assets.Script.Packets;
using Xunit;

namespace Assets.Script.Tests
{
    /// <summary>
    /// The start: the Main scene signs in as guest and plays (H1, H5, H6, C3).
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void MainSceneSignsInAsGuestAndShowsTheCharacter()
        {
            using (var session = new Session())
            {
                // The HUD name joins the character name and its number with '#', so "Alice#1001"
                // appearing shows that sign-in and character loading both finished.
                Session.Until(() => Session.Text("Canvas/Hud/CharacterName") == "Alice#1001");
                Assert.Equal("guest-1", Configuration.Token);
                // The guest's first hero starts with 10 iron counted at level 1.
                Assert.Equal(10, session.Me.ItemCenter.GetTotalCount("iron", 1));
                Assert.True(session.Hero.Record.Online);
            }
        }

        [Fact]
        public void AnIdleSessionPingsAndThePongIsRecorded()
        {
            using (var session = new Session())
            {
                // The time of the last pong is read before waiting, so only a pong that arrives
                // during this session satisfies the check.
                var before = GameStateHelper.LastPong;
                Session.Until(() => GameStateHelper.LastPong > before, 20);
            }
        }

        [Fact]
        public void WatchdogSyncsABehaviourNothingIsRunning()
        {
            // The world says the character gathers, but this client runs nothing.
            using (var session = new Session(seed: world =>
            {
                world.Users[0].Heroes[0].Record.CurrentBehavior = CharacterBehaviorType.Gather;
                // The behaviour is set to end five minutes from now, so it is still current when
                // the client syncs it.
                world.Users[0].Heroes[0].Record.CurrentBehaviorTime = System.DateTime.UtcNow.AddMinutes(5);
            }))
            {
                Assert.Equal(CharacterBehaviorType.Gather, session.Me.Record.CurrentBehavior);
                // The synced record still has no job this client can run, so it stops.
                Session.Until(() => session.Me.Record.CurrentBehavior != CharacterBehaviorType.Gather, 15);
            }
        }

        [Fact]
        public void ChatIsPolledAndTheNewestLineShown()
        {
            // The seed puts one chat message into the world before the client starts, so the first
            // poll has a line to show.
            using (var session = new Session(seed: world => world.Messages.Add(new MessageDataRecord { Message = "welcome", TalkerName = "<Bob>", Time = System.DateTime.UtcNow })))
            {
                Session.Until(() => Session.Text("Canvas/Hud/ChatLine/MessageEntry/MessageText") == "welcome", 15);
                Assert.Equal("<Bob>", Session.Text("Canvas/Hud/ChatLine/MessageEntry/NameText"));
                // Exactly one stored message may have this text, which shows that repeated polls
                // do not add the same line twice.
                Assert.Single(MessageManager.All, t => t.Record.Message == "welcome");
            }
        }
    }
}
