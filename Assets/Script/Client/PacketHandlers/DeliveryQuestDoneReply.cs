/*
 * Applies a finished delivery quest reply to a character the local user already holds, found by
 * instance id. Each existing quest has ReceiveReply called before its record is upserted, so it
 * sees the reply while it still holds its old data, and the packet's item records follow.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class DeliveryQuestDoneReply : GenericPacketHandler<Packets.DeliveryQuestDoneReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.FindByInstanceId(Packet.CharacterInstanceId);

            foreach (var record in Packet.DeliveryQuestDataRecords)
            {
                var deliveryQuest = character.DeliveryQuestCenter.FindByInstanceId(record.InstanceId);

                if (deliveryQuest != null)
                {
                    deliveryQuest.ReceiveReply();
                }

                character.DeliveryQuestCenter.Upsert(record, Logger.Reporter);
            }

            foreach (var record in Packet.ItemDataRecords)
            {
                character.ItemCenter.Upsert(record);
            }
        }
    }
}
