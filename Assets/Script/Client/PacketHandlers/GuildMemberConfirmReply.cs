/*
 * Applies a guild member confirmation: the local character is upserted, the other character
 * records go to the shared CharacterManager, and the guild requests and items go only to the local
 * character upserted first.
 */
namespace Assets.Script.Client.PacketHandlers
{
    public class GuildMemberConfirmReply : GenericPacketHandler<Packets.GuildMemberConfirmReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            foreach (var record in Packet.CharacterDataRecords)
            {
                CharacterManager.Upsert(record, Logger.Reporter);
            }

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
