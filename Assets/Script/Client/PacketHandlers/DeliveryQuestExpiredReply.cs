/*
 * Applies an expired delivery quest reply to a character the local user already holds. Each quest
 * already known locally is told its reply arrived before its record overwrites it. Unlike the
 * change and done replies, no item records are applied.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class DeliveryQuestExpiredReply : GenericPacketHandler<Packets.DeliveryQuestExpiredReply>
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
        }
    }
}
