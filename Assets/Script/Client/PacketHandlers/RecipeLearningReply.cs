/*
 * Applies a recipe learning reply to a character the local user already holds, found by instance
 * id rather than upserted. The item, item price, recipe and recipe level arrays are upserted in
 * that order, and the single stage record is applied last.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class RecipeLearningReply : GenericPacketHandler<Packets.RecipeLearningReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.FindByInstanceId(Packet.CharacterInstanceId);

            foreach (var record in Packet.ItemDataRecords)
            {
                character.ItemCenter.Upsert(record);
            }

            foreach (var record in Packet.ItemPriceDataRecords)
            {
                character.ItemPriceCenter.Upsert(record);
            }

            foreach (var record in Packet.RecipeDataRecords)
            {
                character.RecipeCenter.Upsert(record);
            }

            foreach (var record in Packet.RecipeLevelDataRecords)
            {
                character.RecipeLevelCenter.Upsert(record);
            }

            character.StageCenter.Upsert(Packet.StageDataRecord);
        }
    }
}
