/*
 * Applies a guild sign-up reply: all guild records are upserted into GuildManager first, then the
 * local player's character is upserted and takes the packet's guild request and item records.
 */
namespace Assets.Script.Client.PacketHandlers
{
    public class GuildMemberSignUpReply : GenericPacketHandler<Packets.GuildMemberSignUpReply>
    {
        public override void Do()
        {
            foreach (var record in Packet.GuildDataRecords)
            {
                GuildManager.Upsert(record);
            }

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
