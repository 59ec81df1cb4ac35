// Stand-in for the game's server: servants (hiring, moving, pausing, their work and its sync).
using System;
using System.Linq;
using Assets.Script.DataType;
using Assets.Script.Packets;

namespace GameServer
{
    public partial class World
    {
        ReplyPacket OnServantHiring(ServantHiring p)
        {
            var candidate = GameData.ServantCandidateDataRecords.FirstOrDefault(t => t.Key == p.Key);
            if (candidate.Key == null || !Pay(ItemRoleType.Gold, candidate.PriceAsGold))
                return null;
            // The servant in that slot leaves it; a recipe's slot holds one servant of any role.
            var forRecipe = _me.Recipes.Exists(t => t.Key == p.ObjectKey);
            var gone = _me.Servants.Where(t => t.ObjectKey == p.ObjectKey && t.SlotNumber == p.SlotNumber && (forRecipe || t.Role == candidate.Role))
                .Select(t => { t.Deleted = true; return t; }).ToArray();
            _me.Servants.RemoveAll(t => gone.Any(g => g.InstanceId == t.InstanceId));
            var servant = new ServantDataRecord
            {
                Fuel = candidate.Fuel,
                IconImagePath = candidate.IconImagePath,
                InstanceId = NextId++,
                // The stronger the servant, the shorter its work.
                IntervalMilliseconds = GameData.ResearchTimeSeconds * 1000 / candidate.Power,
                Level = candidate.Level,
                ObjectKey = p.ObjectKey,
                Role = candidate.Role,
                SlotNumber = p.SlotNumber
            };
            servant.NextWorkTime = DateTime.UtcNow.AddMilliseconds(servant.IntervalMilliseconds);
            _me.Servants.Add(servant);
            return new ServantHiringReply
            {
                CharacterDataRecord = _me.Record,
                ItemDataRecords = _me.Items.ToArray(),
                ServantDataRecords = gone.Append(servant).ToArray()
            };
        }

        ReplyPacket OnServantExchanger(ServantExchanger p)
        {
            var moved = _me.Servants.FirstOrDefault(t => t.InstanceId == p.InstanceId);
            if (moved.InstanceId == 0)
                return null;
            // A servant of the same role in the target slot takes the moved one's place.
            var other = _me.Servants.FirstOrDefault(t => t.InstanceId != moved.InstanceId && t.Role == moved.Role && t.ObjectKey == p.ObjectKey && t.SlotNumber == p.SlotNumber);
            Edit(_me.Servants, t => t.InstanceId == other.InstanceId, (ref ServantDataRecord t) =>
            {
                t.ObjectKey = moved.ObjectKey;
                t.SlotNumber = moved.SlotNumber;
            });
            Edit(_me.Servants, t => t.InstanceId == moved.InstanceId, (ref ServantDataRecord t) =>
            {
                t.ObjectKey = p.ObjectKey;
                t.SlotNumber = p.SlotNumber;
            });
            return new ServantExchangerReply { CharacterInstanceId = _me.Record.InstanceId, ServantDataRecords = Servants(new[] { moved.InstanceId, other.InstanceId }) };
        }

        ReplyPacket OnServantPause(ServantPause p)
        {
            // A resumed servant starts a new cycle.
            if (!Edit(_me.Servants, t => t.InstanceId == p.InstanceId, (ref ServantDataRecord t) =>
                {
                    t.Paused = p.Paused;
                    if (!p.Paused)
                        t.NextWorkTime = DateTime.UtcNow.AddMilliseconds(t.IntervalMilliseconds);
                }))
                return null;
            return new ServantPauseReply { CharacterInstanceId = _me.Record.InstanceId, ServantDataRecords = Servants(new[] { p.InstanceId }) };
        }

        ReplyPacket OnServantTick(ServantTick p)
        {
            foreach (var id in p.InstanceIds)
                Edit(_me.Servants, t => t.InstanceId == id && !t.Paused, Work);
            return new ServantTickReply
            {
                CharacterInstanceId = _me.Record.InstanceId,
                ItemDataRecords = _me.Items.ToArray(),
                ServantDataRecords = Servants(p.InstanceIds)
            };
        }

        ReplyPacket OnServantSyncer(ServantSyncer p)
        {
            // An overdue working servant lost its tick: it starts a new cycle if it can pay for one.
            foreach (var id in p.InstanceIds)
                Edit(_me.Servants, t => t.InstanceId == id && !t.Paused && t.NextWorkTime <= DateTime.UtcNow && Has(ItemRoleType.Gold, t.Fuel),
                    (ref ServantDataRecord t) => t.NextWorkTime = DateTime.UtcNow.AddMilliseconds(t.IntervalMilliseconds));
            return new ServantSyncerReply { CharacterInstanceId = _me.Record.InstanceId, ServantDataRecords = Servants(p.InstanceIds) };
        }

        ServantDataRecord[] Servants(long[] ids) => _me.Servants.Where(t => ids.Contains(t.InstanceId)).ToArray();

        /// <summary>
        /// One work: the servant burns its fuel in gold and yields one of the item it works on ("rp":
        /// research points). One that cannot pay keeps its past work time, which stops it.
        /// </summary>
        void Work(ref ServantDataRecord servant)
        {
            if (!Pay(ItemRoleType.Gold, servant.Fuel))
                return;
            var key = servant.ObjectKey;
            if (key == "rp")
                Earn(ItemRoleType.ResearchPoint, 1);
            else
                Edit(_me.Items, t => t.Key == key, (ref ItemDataRecord t) => t.Quantity++);
            servant.NextWorkTime = DateTime.UtcNow.AddMilliseconds(servant.IntervalMilliseconds);
        }
    }
}
