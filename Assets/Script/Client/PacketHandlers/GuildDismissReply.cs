/*
 * Applies a guild dismissal reply to shared state: guild records go to GuildManager, character
 * records go to CharacterManager, and guild request records go to the requests of
 * CharacterManager.Me. Characters other than the local one can be changed here.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class GuildDismissReply : GenericPacketHandler<Packets.GuildDismissReply>
    {
        public override void Do()
        {
            foreach (var record in Packet.GuildDataRecords)
            {
                GuildManager.Upsert(record);
            }

            foreach (var record in Packet.CharacterDataRecords)
            {
                CharacterManager.Upsert(record, Logger.Reporter);
            }

            foreach (var record in Packet.GuildRequestDataRecords)
            {
                CharacterManager.Me.GuildRequestCenter.Upsert(record, Logger.Reporter);
            }
        }
    }
}
