/*
 * Upserts delivery quest records into a character found through CharacterManager rather than
 * through the local user's own character list.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class DeliveryQuestSyncerReply : GenericPacketHandler<Packets.DeliveryQuestSyncerReply>
    {
        public override void Do()
        {
            // A character that is not loaded has nothing to sync.
            var character = CharacterManager.Find(Packet.CharacterInstanceId);
            if (character == null)
            {
                return;
            }

            // Records overwrite local quests without any ReceiveReply call, unlike the change,
            // done and expired handlers.
            foreach (var record in Packet.DeliveryQuestDataRecords)
            {
                character.DeliveryQuestCenter.Upsert(record, Logger.Reporter);
            }
        }
    }
}
