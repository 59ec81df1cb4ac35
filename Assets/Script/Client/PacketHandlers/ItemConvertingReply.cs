/*
 * Applies an item conversion reply: the local character is upserted, and its defense quest, item
 * and stage records are refreshed before its current action is told of the reply and continued.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class ItemConvertingReply : GenericPacketHandler<Packets.ItemConvertingReply>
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

            character.StageCenter.Upsert(Packet.StageDataRecord);
            // ReceiveReply comes before Continue and after every record is applied, so the action
            // resumes with fresh data.
            character.Action.ReceiveReply();
            character.Action.Continue();
        }
    }
}
