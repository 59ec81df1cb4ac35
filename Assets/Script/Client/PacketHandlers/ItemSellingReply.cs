/*
 * Applies an item selling reply: the local character is upserted, and then its defense quest,
 * item, recipe and stage records are refreshed before the current action acknowledges the reply
 * and continues.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class ItemSellingReply : GenericPacketHandler<Packets.ItemSellingReply>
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

            foreach (var record in Packet.RecipeDataRecords)
            {
                character.RecipeCenter.Upsert(record);
            }

            character.StageCenter.Upsert(Packet.StageDataRecord);
            character.Action.ReceiveReply();
            character.Action.Continue();
        }
    }
}
