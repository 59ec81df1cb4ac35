/*
 * Applies guild request records from an invitation reply to a character the local user already
 * holds, found by instance id rather than upserted.
 */
namespace Assets.Script.Client.PacketHandlers
{
    public class GuildMemberInvitationReply : GenericPacketHandler<Packets.GuildMemberInvitationReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.FindByInstanceId(Packet.CharacterInstanceId);

            foreach (var record in Packet.GuildRequestDataRecords)
            {
                character.GuildRequestCenter.Upsert(record, Logger.Reporter);
            }
        }
    }
}
