/*
 * Upserts the guild record first, then upserts the local player's character and applies the
 * packet's guild requests to the character that the upsert returns.
 */
namespace Assets.Script.Client.PacketHandlers
{
    public class GuildInfoUpdaterReply : GenericPacketHandler<Packets.GuildInfoUpdaterReply>
    {
        public override void Do()
        {
            GuildManager.Upsert(Packet.GuildDataRecord);

            var character = UserManager.Me.CharacterCenter.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            foreach (var record in Packet.GuildRequestDataRecords)
            {
                character.GuildRequestCenter.Upsert(record, Logger.Reporter);
            }
        }
    }
}
