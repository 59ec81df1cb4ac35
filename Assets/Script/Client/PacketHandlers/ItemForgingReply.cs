/*
 * Applies an item forging reply: the local character is upserted and then takes the defense quest,
 * item, item price, recipe and recipe level records plus the stage record. The action is resumed
 * only after all of that data is in place.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class ItemForgingReply : GenericPacketHandler<Packets.ItemForgingReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            foreach (var record in Packet.DefenseQuestDataRecords)
            {
                character.DefenseQuestCenter.Upsert(record);
            }

            foreach (var record in Packet.ItemDataRecords)
            {
                character.ItemCenter.Upsert(record);
            }

            foreach (var record in Packet.ItemPriceDataRecords)
            {
                character.ItemPriceCenter.Upsert(record);
            }

            // The packet carries a single recipe record here, while the recipe level records come
            // as an array.
            character.RecipeCenter.Upsert(Packet.RecipeDataRecord);

            foreach (var record in Packet.RecipeLevelDataRecords)
            {
                character.RecipeLevelCenter.Upsert(record);
            }

            character.StageCenter.Upsert(Packet.StageDataRecord);
            // As in the other item action handlers, the action first acknowledges the reply and
            // then continues with the updated character.
            character.Action.ReceiveReply();
            character.Action.Continue();
        }
    }
}
