/*
 * Applies a recipe ability opening reply to a character the local user already holds, upserting
 * the packet's item records and then its single recipe record.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class RecipeAbilityOpenerReply : GenericPacketHandler<Packets.RecipeAbilityOpenerReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.FindByInstanceId(Packet.CharacterInstanceId);

            foreach (var record in Packet.ItemDataRecords)
            {
                character.ItemCenter.Upsert(record);
            }

            character.RecipeCenter.Upsert(Packet.RecipeDataRecord);
        }
    }
}
