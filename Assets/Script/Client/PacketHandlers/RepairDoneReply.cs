/*
 * Applies a finished repair reply to a character the local user already holds. Defense quest and
 * item records are upserted first. Each repair the client already knows is told its reply arrived
 * before its record overwrites it, and the time machine record is applied last.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class RepairDoneReply : GenericPacketHandler<Packets.RepairDoneReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.FindByInstanceId(Packet.CharacterInstanceId);

            foreach (var record in Packet.DefenseQuestDataRecords)
            {
                character.DefenseQuestCenter.Upsert(record);
            }

            foreach (var record in Packet.ItemDataRecords)
            {
                character.ItemCenter.Upsert(record);
            }

            foreach (var record in Packet.RepairDataRecords)
            {
                var repair = character.RepairCenter.FindByInstanceId(record.InstanceId);

                // Repairs that are new to the client are inserted by the Upsert below without
                // being notified.
                if (repair != null)
                {
                    repair.ReceiveReply();
                }

                character.RepairCenter.Upsert(record);
            }

            character.TimeMachineCenter.Upsert(Packet.TimeMachineDataRecord);
        }
    }
}
