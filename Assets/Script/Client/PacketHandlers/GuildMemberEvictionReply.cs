/*
 * Applies an eviction: the character records are upserted into CharacterManager before the local
 * user's character is looked up by instance id, and that character then receives the packet's item
 * records.
 */
namespace Assets.Script.Client.PacketHandlers
{
    public class GuildMemberEvictionReply : GenericPacketHandler<Packets.GuildMemberEvictionReply>
    {
        public override void Do()
        {
            foreach (var record in Packet.CharacterDataRecords)
            {
                CharacterManager.Upsert(record, Logger.Reporter);
            }

            var character = UserManager.Me.CharacterCenter.FindByInstanceId(Packet.CharacterInstanceId);

            foreach (var record in Packet.ItemDataRecords)
            {
                character.ItemCenter.Upsert(record);
            }
        }
    }
}
