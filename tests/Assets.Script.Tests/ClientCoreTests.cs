/*
 * Exercises the client-side character model with no server. NewCharacter resets the static
 * managers and builds character 7 with wood, gold and a chair recipe, and every test starts with
 * it because the managers are shared static state. Requests are set on Command or made through
 * Action, and BuildPackets returns what is queued and leaves the fields idle. A server answer is
 * imitated in one of two ways: by assigning me.Record and calling Action.ReceiveReply and then
 * Action.Start, or by running a reply packet through PacketHandler.Create(...).Do().
 */
using System;
using System.Linq;
using Assets.Script.Client;
using Assets.Script.DataType;
using Assets.Script.Packets;
using Xunit;

namespace Assets.Script.Tests
{
    /// <summary>
    /// The client's models and commands, without a server.
    /// </summary>
    public class ClientCoreTests
    {
        /// <summary>
        /// One role array shared by every wood row, so wood of both levels meets the recipe's Wood
        /// material.
        /// </summary>
        static readonly ItemRoleType[] Wood = { ItemRoleType.Wood };

        /// <summary>
        /// Stock after this: wood 3 at level 1 and 4 at level 2 (7 in all), gold 50, and a learned
        /// chair recipe needing 5 of a Wood-role item. MyId matches the upserted InstanceId.
        /// </summary>
        static Character NewCharacter(bool alive = true)
        {
            CharacterManager.Clear();
            ItemManager.Clear();
            RecipeManager.Clear();
            ScheduledTaskManager.Clear();
            GameDataManager.Record = new GameDataRecord { ConvertUnit = 2, ResearchCostAsGold = 10 };
            CharacterManager.MyId = 7;
            var me = CharacterManager.Upsert(new CharacterDataRecord { InstanceId = 7, Alive = alive, NameWithTag = "Me#7", CurrentBehavior = CharacterBehaviorType.Rest }, Log.Instance);
            me.ItemCenter.Upsert(new ItemDataRecord { Key = "wood", Level = 1, Quantity = 3, Roles = Wood, DisplayName = "wood" });
            me.ItemCenter.Upsert(new ItemDataRecord { Key = "wood", Level = 2, Quantity = 4, Roles = Wood, DisplayName = "wood" });
            me.ItemCenter.Upsert(new ItemDataRecord { Key = "gold", Level = 1, Quantity = 50, Roles = new[] { ItemRoleType.Gold }, DisplayName = "gold" });
            me.RecipeCenter.Upsert(new RecipeDataRecord { Key = "chair", Open = true, Learned = true, Level = 1, ResultItemKey = "chair", DisplayName = "chair",
                Materials = new[] { new BuyingPriceData { ItemRole = ItemRoleType.Wood, Quantity = 5 } }, ServantSlotLevels = new int[0] });
            return me;
        }

        [Fact]
        public void BuildPacketsDropsRequestsMadeWhileDeadButSendsChatRepairAndPlayEndLast()
        {
            var me = NewCharacter(alive: false);
            me.Command.PlayEnd = true;
            me.Command.ChatMessage = "hi";
            me.Command.ItemForging = true;
            me.Command.AddRepairDone(5);
            me.Command.AddRepairDone(5);
            me.Command.RequestBehavior = CharacterBehaviorType.Rest;

            // The character is dead. PlayEnd is set first yet sent last, ItemForging and the
            // behavior request are dropped, and the two AddRepairDone(5) calls give one RepairDone
            // listing 5 once.
            var packets = me.Command.BuildPackets().ToArray();
            Assert.Equal(new[] { typeof(Chat), typeof(RepairDone), typeof(PlayEnd) }, packets.Select(t => t.GetType()));
            Assert.Equal(new long[] { 5 }, ((RepairDone)packets[1]).InstanceIds);
            // Every field went back to idle: the dropped requests do not wait for the character to
            // come alive.
            me.Record = new CharacterDataRecord { InstanceId = 7, Alive = true };
            Assert.Empty(me.Command.BuildPackets());
        }

        [Fact]
        public void ActionKeepsOneRequestInFlightThenLocksAndStopReleases()
        {
            // Only the first of two requests is queued: the research request made while the forge
            // start is pending leaves a single Forge start for chair.
            var me = NewCharacter();
            var recipe = me.RecipeCenter.FindByKey("chair");
            me.Action.RequestStartForge(recipe);
            me.Action.RequestStartResearch();
            var start = Assert.IsType<CharacterBehaviorStart>(me.Command.BuildPackets().Single());
            Assert.Equal(CharacterBehaviorType.Forge, start.Behavior);
            Assert.Equal("chair", start.Key);

            // The server's answer: forging until a second from now.
            me.Record = new CharacterDataRecord { InstanceId = 7, Alive = true, CurrentBehavior = CharacterBehaviorType.Forge, CurrentBehaviorTime = TimeHelper.Now.AddSeconds(1) };
            me.Action.ReceiveReply();
            me.Action.Start();
            Assert.True(me.Action.Working);
            // Five wood are locked from the lowest level up: all 3 of level 1, 2 of level 2.
            Assert.Equal(2, me.ItemCenter.GetTotalCount("wood", 0));
            // With 2 wood free and 5 needed, the recipe is no longer forgeable.
            Assert.False(recipe.Forgeable);

            me.Action.RequestStop();
            // Level 0 counts wood of every level: 3 + 4 = 7 once the lock of 5 is released,
            // against 2 while it held. Stopping also clears InstanceKey and queues a Rest start.
            Assert.Equal(7, me.ItemCenter.GetTotalCount("wood", 0));
            Assert.Equal(0, me.Action.InstanceKey);
            Assert.Equal(CharacterBehaviorType.Rest, Assert.IsType<CharacterBehaviorStart>(me.Command.BuildPackets().Single()).Behavior);
        }

        [Fact]
        public void TickFlagsTheFinishRequestOnceAndWaitsForTheReply()
        {
            var me = NewCharacter();
            me.Action.RequestStartGather(me.ItemCenter.FindByKeyLevel("wood", 1));
            // Drains the start packet, so the later checks see only what Tick queues.
            me.Command.BuildPackets().ToArray();
            me.Record = new CharacterDataRecord { InstanceId = 7, Alive = true, CurrentBehavior = CharacterBehaviorType.Gather, CurrentBehaviorTime = TimeHelper.Now.AddSeconds(1) };
            me.Action.ReceiveReply();
            me.Action.Start();

            // The first Tick returns true and queues one ItemGathering. The second returns false,
            // moves Time 0.3 seconds past its earlier value and queues nothing, so the finish
            // request is not repeated while its reply is awaited.
            Assert.True(me.Action.Tick());
            Assert.IsType<ItemGathering>(me.Command.BuildPackets().Single());
            var due = me.Action.Time;
            Assert.False(me.Action.Tick());
            Assert.Equal(due.AddSeconds(0.3), me.Action.Time);
            Assert.Empty(me.Command.BuildPackets());
        }

        [Fact]
        public void ItemCenterTotalsCountOnlyWhatLockersLeave()
        {
            var me = NewCharacter();
            var owner = new object();
            // A lock of 10 wood against 7 in stock gives a count of 0, not -3, and Has reports
            // even 1 as unavailable. A 20-gold lock leaves 30 of 50, and removing both locks by
            // the same owner object brings every item back.
            me.ItemCenter.AddLockerByKey("wood", owner, 10);
            Assert.Equal(0, me.ItemCenter.GetTotalCount("wood", 0));
            Assert.False(me.ItemCenter.Has(ItemRoleType.Wood, 1));
            me.ItemCenter.AddGoldLocker(owner, 20);
            Assert.Equal(30, me.ItemCenter.GetTotalGold());
            me.ItemCenter.RemoveLockerByKey("wood", owner);
            me.ItemCenter.RemoveGoldLocker(owner);
            Assert.Equal(4, me.ItemCenter.GetTotalCount("wood", 2));
            Assert.True(me.ItemCenter.HasGold(50));
        }

        [Fact]
        public void UpsertOfADeletedRecordRemovesTheCharacter()
        {
            NewCharacter();
            // An unseen id that is not deleted is added and returned. A deleted record removes a
            // loaded character, and a deleted record for an unknown id returns null without adding
            // one.
            Assert.NotNull(CharacterManager.Upsert(new CharacterDataRecord { InstanceId = 8 }, Log.Instance));
            CharacterManager.Upsert(new CharacterDataRecord { InstanceId = 8, Deleted = true }, Log.Instance);
            Assert.Null(CharacterManager.Find(8));
            Assert.Null(CharacterManager.Upsert(new CharacterDataRecord { InstanceId = 9, Deleted = true }, Log.Instance));
        }

        [Fact]
        public void SyncsForACharacterNotLoadedAreLeftAlone()
        {
            var me = NewCharacter();
            // Both replies name character 99, which was never loaded; handling them leaves
            // character 7's centers untouched.
            PacketHandler.Create(new ServantSyncerReply { Result = "0", CharacterInstanceId = 99, ServantDataRecords = new[] { new ServantDataRecord { InstanceId = 1 } } }, Log.Instance).Do();
            PacketHandler.Create(new DeliveryQuestSyncerReply { Result = "0", CharacterInstanceId = 99, DeliveryQuestDataRecords = new[] { new DeliveryQuestDataRecord { InstanceId = 1 } } }, Log.Instance).Do();
            Assert.Empty(me.ServantCenter.All);
            Assert.Empty(me.DeliveryQuestCenter.All);
        }

        [Fact]
        public void ForgingReplyIsAppliedToTheManagersAndTheActionGoesOn()
        {
            var me = NewCharacter();
            // A user whose SessionId equals UserManager.MyId is loaded before the reply is
            // handled.
            UserManager.MyId = "u";
            UserManager.Upsert(new UserDataRecord { SessionId = "u" });
            me.Action.RequestStartForge(me.RecipeCenter.FindByKey("chair"));
            me.Command.BuildPackets().ToArray();
            var forging = new CharacterDataRecord { InstanceId = 7, Alive = true, CurrentBehavior = CharacterBehaviorType.Forge, CurrentBehaviorTime = TimeHelper.Now.AddSeconds(1) };
            me.Record = forging;
            me.Action.ReceiveReply();
            me.Action.Start();
            // Tick queues the ItemForging request that the reply below answers.
            me.Action.Tick();
            Assert.IsType<ItemForging>(me.Command.BuildPackets().Single());

            // The reply gives the stock after one cycle: wood 0 at level 1 and 2 at level 2, so 2
            // in all against the 5 the chair needs, plus 1 chair and recipe exp 3. Its
            // CharacterDataRecord is the same forging record.
            var reply = new ItemForgingReply
            {
                Result = "0",
                CharacterDataRecord = forging,
                DefenseQuestDataRecords = new DefenseQuestDataRecord[0],
                ItemDataRecords = new[]
                {
                    new ItemDataRecord { Key = "chair", Level = 1, Quantity = 1, Roles = new ItemRoleType[0], DisplayName = "chair" },
                    new ItemDataRecord { Key = "wood", Level = 1, Quantity = 0, Roles = Wood, DisplayName = "wood" },
                    new ItemDataRecord { Key = "wood", Level = 2, Quantity = 2, Roles = Wood, DisplayName = "wood" },
                },
                ItemPriceDataRecords = new ItemPriceDataRecord[0],
                RecipeDataRecord = new RecipeDataRecord { Key = "chair", Open = true, Learned = true, Level = 1, Exp = 3, ResultItemKey = "chair", DisplayName = "chair",
                    Materials = new[] { new BuyingPriceData { ItemRole = ItemRoleType.Wood, Quantity = 5 } }, ServantSlotLevels = new int[0] },
                RecipeLevelDataRecords = new RecipeLevelDataRecord[0],
            };
            PacketHandler.Create(reply, Log.Instance).Do();

            Assert.Equal(1, me.ItemCenter.GetTotalCount("chair", 1));
            Assert.Equal(3, me.RecipeCenter.FindByKey("chair").Record.Exp);
            // Not enough wood is left for another cycle, so the action asks to rest.
            // Not enough wood is left for another cycle, so the action asks to rest.
            Assert.Equal(CharacterBehaviorType.Rest, Assert.IsType<CharacterBehaviorStart>(me.Command.BuildPackets().Single()).Behavior);
        }
    }
}
