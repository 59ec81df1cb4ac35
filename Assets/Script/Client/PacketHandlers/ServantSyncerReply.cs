/*
 * Upserts servant records into a character found through CharacterManager, which can be any loaded
 * character and not only one of the local user's.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class ServantSyncerReply : GenericPacketHandler<Packets.ServantSyncerReply>
    {
        public override void Do()
        {
            // A character that is not loaded has nothing to sync.
            var character = CharacterManager.Find(Packet.CharacterInstanceId);
            if (character == null)
            {
                return;
            }

            // Records overwrite servants directly, with no ReceiveReply call on existing entries.
            foreach (var record in Packet.ServantDataRecords)
            {
                character.ServantCenter.Upsert(record, Logger.Reporter);
            }
        }
    }
}
