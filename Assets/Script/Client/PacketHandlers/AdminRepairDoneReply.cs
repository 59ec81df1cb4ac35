/*
 * Applies a repair-completion result to the user's character. It upserts defense quests, items,
 * each repair and the time machine record.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// 管理者さんが、パーツの修理完了をした結果
    /// </summary>
    public class AdminRepairDoneReply : GenericPacketHandler<Packets.AdminRepairDoneReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.FindByInstanceId(Packet.CharacterInstanceId);

            // DefenseQuestの更新
            foreach (var r in Packet.DefenseQuestDataRecords)
                character.DefenseQuestCenter.Upsert(r);

            // Itemの更新
            foreach (var r in Packet.ItemDataRecords)
                character.ItemCenter.Upsert(r);

            // Repairの更新
            foreach (var r in Packet.RepairDataRecords)
            {
                // An existing repair is told the reply arrived before its record is replaced. A
                // repair not yet known is only inserted.
                var repair = character.RepairCenter.FindByInstanceId(r.InstanceId);
                if (repair != null)
                    repair.ReceiveReply();
                character.RepairCenter.Upsert(r);
            }

            // TimeMachineの更新
            character.TimeMachineCenter.Upsert(Packet.TimeMachineDataRecord);
        }
    }
}
