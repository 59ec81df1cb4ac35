/*
 * Applies an accepted guild invitation: the local player's character record is upserted, and the
 * character it returns takes the packet's guild request and item records.
 */
namespace Assets.Script.Client.PacketHandlers
{
    public class GuildMemberInvitationAcceptanceReply : GenericPacketHandler<Packets.GuildMemberInvitationAcceptanceReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            foreach (var record in Packet.GuildRequestDataRecords)
            {
                character.GuildRequestCenter.Upsert(record, Logger.Reporter);
            }

            foreach (var record in Packet.ItemDataRecords)
            {
                character.ItemCenter.Upsert(record);
            }
        }
    }
}
