// Stand-in for the game's server: opening and upgrading research ids (talents and servant slots).
using System;
using System.Linq;
using Assets.Script.DataType;
using Assets.Script.Packets;

namespace GameServer
{
    public partial class World
    {
        // Both buttons of a slot or talent cost the same; the request's Role only tells them apart.
        ReplyPacket OnSlotOpen(SlotOpen p)
        {
            if (p.Id == ResearchIdType.None || _me.Research.Ids.Contains(p.Id))
                return null;
            var paid = IsTalent(p.Id)
                ? Pay(ItemRoleType.ResearchPoint, _me.Stage.TalentPriceAsRPoint)
                : Pay(ItemRoleType.Gold, GameData.ServantSlotOpenCostsAsGold[Math.Min(SlotNumber(p.Id), GameData.ServantSlotOpenCostsAsGold.Length) - 1]);
            if (!paid)
                return null;
            _me.Research.Ids = _me.Research.Ids.Append(p.Id).ToArray();
            _me.Research.Levels = _me.Research.Levels.Append(1).ToArray();
            StepRPointSlots();
            return new SlotOpenReply { CharacterInstanceId = _me.Record.InstanceId, ItemDataRecords = _me.Items.ToArray(), ResearchDataRecord = _me.Research };
        }

        ReplyPacket OnSlotUpgrade(SlotUpgrade p)
        {
            var index = Array.IndexOf(_me.Research.Ids, p.Id);
            if (index < 0)
                return null;
            var level = _me.Research.Levels[index];
            var talent = Array.IndexOf(GameData.OrderedTalents, p.Id);
            var paid = talent >= 0
                ? level < GameData.OrderedTalentsExplains[talent].Length && Pay(ItemRoleType.Gold, GameData.TalentSlotUpgradeCostsAsGold[level])
                : level < GameData.MaxSlotUpgradeLevel && Pay(ItemRoleType.ResearchPoint, GameData.ServantSlotUpgradeCostsAsRPoint[level - 1]);
            if (!paid)
                return null;
            _me.Research.Levels[index] = level + 1;
            StepRPointSlots();
            return new SlotUpgradeReply { CharacterInstanceId = _me.Record.InstanceId, ItemDataRecords = _me.Items.ToArray(), ResearchDataRecord = _me.Research };
        }

        bool IsTalent(ResearchIdType id) => GameData.OrderedTalents.Contains(id);

        // The research servant slots in order: RPointSlotLevels keeps their ids' levels.
        static readonly ResearchIdType[] RPointSlots =
        {
            ResearchIdType.B20Recovery, ResearchIdType.S7RecoveryBasicSlot, ResearchIdType.S13RecoveryPremiumSlot,
            ResearchIdType.S37RecoveryGoldSlot, ResearchIdType.S57RecoveryPlatinumSlot, ResearchIdType.S77RecoveryDiamondSlot
        };

        void StepRPointSlots()
        {
            _me.Research.RPointSlotLevels = RPointSlots
                .Select(id => Array.IndexOf(_me.Research.Ids, id))
                .Select(i => i < 0 ? 0 : _me.Research.Levels[i]).ToArray();
        }

        /// <summary>
        /// The slot a servant-slot id opens, as the lock windows number them from 2: a research slot
        /// by its place, a wood or iron slot by the number its name ends with (SlotAuto2 2, SlotIron2 2), any
        /// other by that number plus one (Slot 2, Slot_L2 3, SlotUpgradeLv2 3).
        /// </summary>
        static int SlotNumber(ResearchIdType id)
        {
            var place = Array.IndexOf(RPointSlots, id);
            if (place >= 0)
                return place + 1;
            var name = id.ToString();
            var digits = new string(name.Reverse().TakeWhile(char.IsAsciiDigit).Reverse().ToArray());
            var number = digits.Length > 0 ? int.Parse(digits) : 1;
            return name.EndsWith("SlotAuto" + digits) || name.EndsWith("SlotIron" + digits) ? number : number + 1;
        }
    }
}
