/*
 * Applies guild request records from a cancelled invitation to a character the local user already
 * holds, found by instance id; no character or item records are applied.
 */
namespace Assets.Script.Client.PacketHandlers
{
    public class GuildMemberInvitationCancelReply : GenericPacketHandler<Packets.GuildMemberInvitationCancelReply>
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
