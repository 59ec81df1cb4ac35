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
            if (_me.Research.Ids.Contains(p.Id))
                return null;
            var paid = IsTalent(p.Id)
                ? Pay(ItemRoleType.ResearchPoint, _me.Stage.TalentPriceAsRPoint)
                : Pay(ItemRoleType.Gold, GameData.ServantSlotOpenCostsAsGold[Math.Min(SlotNumber(p.Id), GameData.ServantSlotOpenCostsAsGold.Length) - 1]);
            if (!paid)
                return null;
            _me.Research.Ids = _me.Research.Ids.Append(p.Id).ToArray();
            _me.Research.Levels = _me.Research.Levels.Append(1).ToArray();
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
            return new SlotUpgradeReply { CharacterInstanceId = _me.Record.InstanceId, ItemDataRecords = _me.Items.ToArray(), ResearchDataRecord = _me.Research };
        }

        bool IsTalent(ResearchIdType id) => GameData.OrderedTalents.Contains(id);

        /// <summary>
        /// The slot a servant-slot id opens, from the number its name ends with (Auto3, _L3, Lv2);
        /// 1 when there is none.
        /// </summary>
        static int SlotNumber(ResearchIdType id)
        {
            var digits = new string(id.ToString().Reverse().TakeWhile(char.IsAsciiDigit).Reverse().ToArray());
            return digits.Length > 0 ? int.Parse(digits) : 1;
        }
    }
}
