/*
 * Applies a repair grade-up reply to a character the local user already holds, upserting its
 * repair records and its time machine record without notifying any repair.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class RepairGradeUpReply : GenericPacketHandler<Packets.RepairGradeUpReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.FindByInstanceId(Packet.CharacterInstanceId);

            foreach (var record in Packet.RepairDataRecords)
            {
                character.RepairCenter.Upsert(record);
            }

            character.TimeMachineCenter.Upsert(Packet.TimeMachineDataRecord);
        }
    }
}
