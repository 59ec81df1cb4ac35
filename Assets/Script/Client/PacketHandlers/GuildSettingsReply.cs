/*
 * Upserts the single guild record carried by a guild settings reply into GuildManager.
 */
namespace Assets.Script.Client.PacketHandlers
{
    public class GuildSettingsReply : GenericPacketHandler<Packets.GuildSettingsReply>
    {
        public override void Do()
        {
            GuildManager.Upsert(Packet.GuildDataRecord);
        }
    }
}
