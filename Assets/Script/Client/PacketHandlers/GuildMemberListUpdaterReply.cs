/*
 * Upserts a guild and its listed members, then clears the guild from each member it held that the
 * packet leaves out.
 */
using System.Linq;


namespace Assets.Script.Client.PacketHandlers
{
    public class GuildMemberListUpdaterReply : GenericPacketHandler<Packets.GuildMemberListUpdaterReply>
    {
        public override void Do()
        {
            var guild = GuildManager.Upsert(Packet.GuildDataRecord);

            var accountedCharacters = Packet.CharacterDataRecords.Select(record => CharacterManager.Upsert(record, Logger.Reporter));
            // Select is lazy, so the Upserts run only when ToArray enumerates Except; the array
            // also fixes the list before ClearGuild changes membership.
            var deletedCharacters = guild.CharacterCenter.AllExceptMe.Except(accountedCharacters).ToArray();

            foreach (var deletedCharacter in deletedCharacters)
            {
                deletedCharacter.ClearGuild();
            }
        }
    }
}
