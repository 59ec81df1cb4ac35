/*
 * Applies a delivery quest change reply to a character the local user already holds, found by
 * instance id rather than upserted. For each quest record, the matching local quest, if there is
 * one, is told its reply arrived before the record overwrites it. The packet's item records are
 * upserted after that.
 */
namespace Assets.Script.Client.PacketHandlers
{
    public class DeliveryQuestChangeReply : GenericPacketHandler<Packets.DeliveryQuestChangeReply>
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
