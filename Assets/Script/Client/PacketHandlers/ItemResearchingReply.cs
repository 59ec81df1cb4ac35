/*
 * Applies an item research reply: the local character is upserted and its defense quest and item
 * records are refreshed. Unlike the other item action handlers no stage record is applied, and
 * then the action receives the reply and continues.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class ItemResearchingReply : GenericPacketHandler<Packets.ItemResearchingReply>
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

            character.Action.ReceiveReply();
            character.Action.Continue();
        }
    }
}
