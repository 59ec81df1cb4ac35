/*
 * Checks the admin commands end to end. Each test sets fields on the AdminCommand of the client's
 * own character, then waits with Session.Until until the client's centers, the server's hero or a
 * panel reflect the change. Seeded edits the first hero of the first user before the session is
 * used. A few tests instead run the engine for a fixed time, to check that something did not
 * happen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Client;
using Assets.Script.DataType;
using Assets.Script.Packets;
using UnityEngine;
using Xunit;

namespace Assets.Script.Tests
{
    /// <summary>
    /// The admin commands, set on CharacterManager.Me.AdminCommand (A1-A8).
    /// </summary>
    public class AdminTests
    {
        /// <summary>
        /// Turns a hero-level seed into a world-level one, aimed at the first hero of the first
        /// user, which the tests then read back through session.Me.
        /// </summary>
        static Session Seeded(Action<GameServer.Hero> seed) => new Session(seed: world => seed(world.Users[0].Heroes[0]));

        /// <summary>
        /// Reads activeSelf, the object's own flag, so parents are not taken into account;
        /// GuildTests reads activeInHierarchy instead.
        /// </summary>
        static bool Shown(string path) => EngineHost.Find(path).activeSelf;

        [Fact]
        public void CharacterAliveKillsAndRevivesWithTheLosePanel()
        {
            using (var session = new Session())
            {
                // The wait needs both the client record to turn dead and the LosePanel to appear,
                // and setting the flag back needs both to reverse.
                session.Me.AdminCommand.CharacterAlive = false;
                Session.Until(() => !session.Me.Record.Alive && Shown("Canvas/LosePanel"));
                session.Me.AdminCommand.CharacterAlive = true;
                Session.Until(() => session.Me.Record.Alive && !Shown("Canvas/LosePanel"));
            }
        }

        [Fact]
        public void DefenseQuestExpiredRunsItsTimeOutAndDoneEndsItForTheNext()
        {
            // In place of the world's own quest.
            using (var session = Seeded(h => h.DefenseQuests = new List<DefenseQuestDataRecord> { new DefenseQuestDataRecord { InstanceId = 5, DoneTime = DateTime.UtcNow.AddHours(1), DurationSeconds = 60, MaxPoint = 10 } }))
            {
                // The seeded DoneTime is an hour ahead, so it can only fall to now or earlier
                // through the expiry command.
                session.Me.AdminCommand.DefenseQuestExpired = true;
                Session.Until(() => session.Me.DefenseQuestCenter.Active.Record.DoneTime <= DateTime.UtcNow);
                // Done replaces the quest: the active quest reaches stage 1, and the server hero's
                // single quest no longer has InstanceId 5.
                session.Me.AdminCommand.DefenseQuestDone = true;
                Session.Until(() => session.Me.DefenseQuestCenter.Active?.Record.Stage == 1);
                Assert.NotEqual(5, session.Hero.DefenseQuests.Single().InstanceId);
                EngineHost.Run(1.5f);
                Assert.Empty(EngineHost.Exceptions);
            }
        }

        [Fact]
        public void ItemSetsTheQuantityOfTheKey()
        {
            using (var session = new Session())
            {
                session.Me.AdminCommand.ItemKey = "iron";
                session.Me.AdminCommand.ItemQuantity = 99;
                Session.Until(() => session.Me.ItemCenter.GetTotalCount("iron", 1) == 99);
            }
        }

        [Fact]
        public void RecipeSetsItsDemandExpAndProductQuantity()
        {
            using (var session = new Session())
            {
                session.Me.AdminCommand.RecipeKey = "plank";
                session.Me.AdminCommand.RecipeDemand = 7;
                session.Me.AdminCommand.RecipeExp = 3;
                session.Me.AdminCommand.RecipeQuantity = 4;
                // The recipe object is fetched before the commands act and then watched, so the
                // wait only ends if the center updates that same object rather than replacing it.
                var plank = session.Me.RecipeCenter.All.Single(t => t.Record.Key == "plank");
                Session.Until(() => plank.Record.Demand == 7);
                Assert.Equal(3f, plank.Record.Exp);
                Assert.Equal(4, session.Me.ItemCenter.GetTotalCount("plank", 1));
            }
        }

        [Fact]
        public void RepairDoneNeedsTheObjectsUnlessBypassedAndPaysItsRewards()
        {
            var repair = new RepairDataRecord { InstanceId = 77, ObjectKey = "plank", ObjectLevel = 1, ObjectQuantity = 9, RewardPoint = 10, Exp = 5 };
            using (var session = Seeded(h => h.Repairs.Add(repair)))
            {
                // Without ConditionBypassing, repair 77 is still listed after two seconds of
                // engine time; a fixed run is used because the check is that nothing happens.
                session.Me.AdminCommand.AddRepairDone(77);
                EngineHost.Run(2);
                Assert.NotNull(session.Me.RepairCenter.FindByInstanceId(77));

                session.Me.AdminCommand.ConditionBypassing = true;
                // With bypassing, the same request removes the repair and pays the seeded
                // RewardPoint 10 as time machine points and Exp 5 as repair exp.
                session.Me.AdminCommand.AddRepairDone(77);
                Session.Until(() => session.Me.RepairCenter.FindByInstanceId(77) == null);
                Assert.Equal(10, session.Me.TimeMachineCenter.Active.Record.TimeMachinePoint);
                Assert.Equal(5f, session.Me.TimeMachineCenter.Active.Record.RepairExp);
            }
        }

        [Fact]
        public void RepairGradeUpRaisesAFullGrade()
        {
            // Starting at grade 3 with 100 exp, one grade-up gives grade 2 and clears the exp to
            // 0: the grade number falls as the grade rises.
            using (var session = Seeded(h => { h.TimeMachine.RepairGrade = 3; h.TimeMachine.RepairExp = 100; }))
            {
                session.Me.AdminCommand.RepairGradeUp = true;
                Session.Until(() => session.Me.TimeMachineCenter.Active.Record.RepairGrade == 2);
                Assert.Equal(0f, session.Me.TimeMachineCenter.Active.Record.RepairExp);
            }
        }

        [Fact]
        public void ResearchOpensSetsTheLevelAndCloses()
        {
            using (var session = new Session())
            {
                // ResearchId is set again before closing, so the close does not depend on the id
                // left from the open.
                var adm = session.Me.AdminCommand;
                adm.ResearchId = ResearchIdType.Alchemy;
                adm.ResearchOpen = true;
                adm.ResearchLevel = 2;
                Session.Until(() => session.Me.ResearchCenter.Active.GetLevel(ResearchIdType.Alchemy) == 2);
                adm.ResearchId = ResearchIdType.Alchemy;
                adm.ResearchClose = true;
                Session.Until(() => !session.Me.ResearchCenter.Active.IsUnlock(ResearchIdType.Alchemy));
            }
        }

        [Fact]
        public void TimeMachinePointsReachingTheMaximumWin()
        {
            using (var session = new Session())
            {
                // Setting 100 points shows the WinPanel, keeps the client record at 100 and marks
                // the server hero's record as won.
                session.Me.AdminCommand.TimeMachinePoint = 100;
                Session.Until(() => Shown("Canvas/WinPanel"));
                Assert.Equal(100, session.Me.TimeMachineCenter.Active.Record.TimeMachinePoint);
                Assert.True(session.Hero.Record.Win);
            }
        }
    }
}
