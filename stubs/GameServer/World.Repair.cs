// Stand-in for the game's server: research cycles, repair orders and the time machine.
using System.Linq;
using Assets.Script.DataType;
using Assets.Script.Packets;

namespace GameServer
{
    public partial class World
    {
        ReplyPacket OnItemResearching(ItemResearching p)
        {
            // A cycle turns the research cost in gold into one research point.
            Cycle(CharacterBehaviorType.Research, () => Pay(ItemRoleType.Gold, GameData.ResearchCostAsGold),
                () => Earn(ItemRoleType.ResearchPoint, 1));
            return new ItemResearchingReply
            {
                CharacterDataRecord = _me.Record,
                DefenseQuestDataRecords = _me.DefenseQuests.ToArray(),
                ItemDataRecords = _me.Items.ToArray()
            };
        }

        /// <summary>
        /// Each open order whose items one stack at its level or above holds is delivered: the items
        /// go, the item back, the points and the experience come, and the order is done. The time
        /// machine's maximum point wins the game.
        /// </summary>
        ReplyPacket OnRepairDone(RepairDone p)
        {
            foreach (var id in p.InstanceIds)
            {
                var index = _me.Repairs.FindIndex(t => t.InstanceId == id && t.Step == QuestStepType.Move);
                if (index < 0)
                    continue;
                var repair = _me.Repairs[index];
                if (!Edit(_me.Items, t => t.Key == repair.ObjectKey && t.Level >= repair.ObjectLevel && t.Quantity >= repair.ObjectQuantity,
                        (ref ItemDataRecord t) => t.Quantity -= repair.ObjectQuantity))
                    continue;
                if (repair.ItemBackQuantity > 0)
                    Give(repair.ItemBackKey, 1, repair.ItemBackQuantity);
                _me.TimeMachine.TimeMachinePoint += repair.RewardPoint;
                _me.TimeMachine.RepairExp += repair.Exp;
                _me.Record.Win |= _me.TimeMachine.TimeMachinePoint >= _me.TimeMachine.MaxTimeMachinePoint;
                repair.Step = QuestStepType.Reward;
                _me.Repairs[index] = repair;
            }
            return new RepairDoneReply
            {
                CharacterInstanceId = _me.Record.InstanceId,
                DefenseQuestDataRecords = _me.DefenseQuests.ToArray(),
                ItemDataRecords = _me.Items.ToArray(),
                RepairDataRecords = _me.Repairs.ToArray(),
                TimeMachineDataRecord = _me.TimeMachine
            };
        }

        /// <summary>
        /// A full experience gauge moves the grade one step toward grade 1, the top.
        /// </summary>
        ReplyPacket OnRepairGradeUp(RepairGradeUp p)
        {
            if (_me.TimeMachine.RepairGrade <= 1 || _me.TimeMachine.RepairExp < _me.TimeMachine.MaxRepairExp)
                return null;
            _me.TimeMachine.RepairGrade--;
            _me.TimeMachine.RepairExp -= _me.TimeMachine.MaxRepairExp;
            return new RepairGradeUpReply
            {
                CharacterInstanceId = _me.Record.InstanceId,
                RepairDataRecords = _me.Repairs.ToArray(),
                TimeMachineDataRecord = _me.TimeMachine
            };
        }
    }
}
