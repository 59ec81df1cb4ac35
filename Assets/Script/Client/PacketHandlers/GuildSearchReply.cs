/*
 * Upserts the sender's character record, then hands the whole guild record array to GuildManager
 * as the search result instead of upserting each guild.
 */
namespace Assets.Script.Client.PacketHandlers
{
    public class GuildSearchReply : GenericPacketHandler<Packets.GuildSearchReply>
    {
        public override void Do()
        {
            CharacterManager.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            GuildManager.SetSearchResult(Packet.GuildDataRecords);
        }
    }
}
