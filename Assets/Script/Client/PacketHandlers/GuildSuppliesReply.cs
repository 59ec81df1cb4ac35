/*
 * Applies a guild supplies reply to a character the local user already holds: items are upserted,
 * each result is posted as a system message, and the stage record is applied last.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class GuildSuppliesReply : GenericPacketHandler<Packets.GuildSuppliesReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.FindByInstanceId(Packet.CharacterInstanceId);

            foreach (var record in Packet.ItemDataRecords)
            {
                character.ItemCenter.Upsert(record);
            }

            foreach (var result in Packet.Results)
            {
                // Results are posted in packet order, one system message each.
                MessageManager.AddNewSystemMessage(result);
            }

            character.StageCenter.Upsert(Packet.StageDataRecord);
        }
    }
}
