// Stand-in for the game's server: delivery and defence quests, losing and resurrection.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.DataType;
using Assets.Script.Packets;

namespace GameServer
{
    public partial class World
    {
        /// <summary>
        /// The world file cannot hold times that stay valid: quests whose time has passed are placed
        /// from now. A defence quest waits one duration before its fight.
        /// </summary>
        void PlaceQuests()
        {
            var now = DateTime.UtcNow;
            _me.DeliveryQuests = _me.DeliveryQuests.ConvertAll(t =>
            {
                if (t.ExpireTime < now)
                    t.ExpireTime = now.AddMilliseconds(t.DurationMilliseconds + t.CooldownMilliseconds);
                return t;
            });
            _me.DefenseQuests = _me.DefenseQuests.ConvertAll(t =>
            {
                if (t.DoneTime < now)
                    t.DoneTime = now.AddSeconds(2 * t.DurationSeconds);
                return t;
            });
        }

        ReplyPacket OnDeliveryQuestDone(DeliveryQuestDone p)
        {
            var done = new List<DeliveryQuestDataRecord>();
            foreach (var id in p.InstanceIds)
            {
                var quest = _me.DeliveryQuests.FirstOrDefault(t => t.InstanceId == id && !t.Clear);
                if (quest.InstanceId == 0 || !Deliver(quest.ObjectKey, quest.ObjectLevel, quest.ObjectQuantity))
                    return null;
                // The items are paid for at their price; the quest waits, cleared, until it expires.
                Earn(ItemRoleType.Gold, quest.ObjectQuantity * _me.ItemPrices.FirstOrDefault(t => t.Key == quest.ObjectKey && t.Level == quest.ObjectLevel).PriceAsGold);
                quest.Clear = true;
                Edit(_me.DeliveryQuests, t => t.InstanceId == id, (ref DeliveryQuestDataRecord t) => t = quest);
                done.Add(quest);
            }
            return new DeliveryQuestDoneReply { CharacterInstanceId = _me.Record.InstanceId, DeliveryQuestDataRecords = done.ToArray(), ItemDataRecords = _me.Items.ToArray() };
        }

        /// <summary>
        /// Takes the quantity of the key from its stacks at the level or higher, in order; false, and
        /// nothing taken, when short.
        /// </summary>
        bool Deliver(string key, int level, long quantity) => Spend(t => t.Key == key && t.Level >= level, quantity);

        ReplyPacket OnDeliveryQuestChange(DeliveryQuestChange p)
        {
            // The offers still open, fulfilled or not, are the ones re-rolled: the client counts both.
            var now = DateTime.UtcNow;
            var offers = _me.DeliveryQuests.Where(t => now < t.ExpireTime.AddMilliseconds(-t.CooldownMilliseconds)).ToArray();
            if (offers.Length == 0 || !Pay(ItemRoleType.Gold, GameData.DeliveryChangeCostAsGold))
                return null;
            return new DeliveryQuestChangeReply { CharacterInstanceId = _me.Record.InstanceId, DeliveryQuestDataRecords = Replace(offers), ItemDataRecords = _me.Items.ToArray() };
        }

        ReplyPacket OnDeliveryQuestExpired(DeliveryQuestExpired p)
        {
            return new DeliveryQuestExpiredReply
            {
                CharacterInstanceId = _me.Record.InstanceId,
                DeliveryQuestDataRecords = Replace(_me.DeliveryQuests.Where(t => p.InstanceIds.Contains(t.InstanceId)).ToArray())
            };
        }

        ReplyPacket OnDeliveryQuestSyncer(DeliveryQuestSyncer p)
        {
            // Quests past their expiry that nobody told expire now.
            var expired = Replace(_me.DeliveryQuests.Where(t => t.ExpireTime < DateTime.UtcNow).ToArray());
            return new DeliveryQuestSyncerReply { CharacterInstanceId = _me.Record.InstanceId, DeliveryQuestDataRecords = expired.Where(t => t.Deleted).Concat(_me.DeliveryQuests).ToArray() };
        }

        /// <summary>
        /// Each quest leaves, deleted, for a new offer of its part open from now; both are returned.
        /// </summary>
        DeliveryQuestDataRecord[] Replace(IEnumerable<DeliveryQuestDataRecord> quests)
        {
            var changed = new List<DeliveryQuestDataRecord>();
            foreach (var quest in quests)
            {
                _me.DeliveryQuests.Remove(quest);
                var offer = quest;
                offer.InstanceId = NextId++;
                offer.Clear = false;
                offer.ExpireTime = DateTime.UtcNow.AddMilliseconds(quest.DurationMilliseconds + quest.CooldownMilliseconds);
                offer.ObjectQuantity = Random.Shared.Next(1, 6);
                _me.DeliveryQuests.Add(offer);
                var gone = quest;
                gone.Deleted = true;
                changed.Add(gone);
                changed.Add(offer);
            }
            return changed.ToArray();
        }

        ReplyPacket OnDefenseQuestDone(DefenseQuestDone p)
        {
            var quests = FinishDefenseQuest();
            return new DefenseQuestDoneReply
            {
                CharacterDataRecord = _me.Record,
                DefenseQuestDataRecords = quests,
                RecipeDataRecords = _me.Recipes.ToArray(),
                ServantDataRecords = _me.Servants.ToArray(),
                StageDataRecord = _me.Stage
            };
        }

        ReplyPacket OnDefenseQuestSyncer(DefenseQuestSyncer p)
        {
            // A quest past its end that nobody told ends now.
            var ended = _me.DefenseQuests.Any(t => !t.Complete && t.DoneTime < DateTime.UtcNow) ? FinishDefenseQuest() : new DefenseQuestDataRecord[0];
            return new DefenseQuestSyncerReply
            {
                CharacterDataRecord = _me.Record,
                DefenseQuestDataRecords = ended.Where(t => t.Complete).Concat(_me.DefenseQuests).ToArray(),
                RecipeDataRecords = _me.Recipes.ToArray(),
                ServantDataRecords = _me.Servants.ToArray(),
                StageDataRecord = _me.Stage
            };
        }

        /// <summary>
        /// The quest's damage against the stage's durability: none left, the hero loses. Every
        /// recipe's demand rises by its turnover, and the next stage's quest follows.
        /// </summary>
        DefenseQuestDataRecord[] FinishDefenseQuest()
        {
            var damage = _me.DefenseQuests.First(t => !t.Complete).TotalDamage;
            _me.Stage.Durability = Math.Max(_me.Stage.Durability - damage, 0);
            _me.Record.Alive &= _me.Stage.Durability > 0;
            _me.Recipes = _me.Recipes.ConvertAll(t =>
            {
                t.Demand = Math.Min(t.Demand + t.DemandTurnover, t.MaxDemand);
                return t;
            });
            return NextDefenseQuest(1);
        }

        /// <summary>
        /// The running quest leaves, complete, for one of a new id placed from now.
        /// </summary>
        DefenseQuestDataRecord[] NextDefenseQuest(int stages)
        {
            var quest = _me.DefenseQuests.First(t => !t.Complete);
            _me.DefenseQuests.Remove(quest);
            var next = quest;
            next.InstanceId = NextId++;
            next.Stage += stages;
            next.DoneTime = DateTime.UtcNow.AddSeconds(2 * quest.DurationSeconds);
            _me.DefenseQuests.Add(next);
            quest.Complete = true;
            return new[] { quest, next };
        }

        ReplyPacket OnResurrection(Resurrection p)
        {
            if (_me.Record.Alive || !Pay(ItemRoleType.Cash, _me.Record.ResurrectionCostAsCash))
                return null;
            // Alive again on a whole stage; a quest whose end came while dead is not told, so it gives
            // way to a new one.
            _me.Record.Alive = true;
            _me.Stage.Durability = _me.Stage.MaxDurability;
            return new ResurrectionReply
            {
                CharacterDataRecord = _me.Record,
                DefenseQuestDataRecords = NextDefenseQuest(0),
                ItemDataRecords = _me.Items.ToArray(),
                ServantDataRecords = _me.Servants.ToArray(),
                StageDataRecord = _me.Stage
            };
        }
    }
}
