/*
 * Applies a part grade-up result to the user's character, looked up by instance id. It upserts
 * each returned repair record, then the time machine record.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// 管理者さんが、パーツのグレードアップをした結果
    /// </summary>
    public class AdminRepairGradeUpReply : GenericPacketHandler<Packets.AdminRepairGradeUpReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.FindByInstanceId(Packet.CharacterInstanceId);

            // Repairの更新
            foreach (var r in Packet.RepairDataRecords)
                character.RepairCenter.Upsert(r);

            // TimeMachineの更新
            character.TimeMachineCenter.Upsert(Packet.TimeMachineDataRecord);
        }
    }
}
