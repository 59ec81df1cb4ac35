/*
 * Upserts the single character record of a member leaving a guild into CharacterManager.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class GuildMemberLeaveReply : GenericPacketHandler<Packets.GuildMemberLeaveReply>
    {
        public override void Do()
        {
            CharacterManager.Upsert(Packet.CharacterDataRecord, Logger.Reporter);
        }
    }
}
