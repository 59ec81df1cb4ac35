/*
 * Applies an item gathering reply: the local character is upserted, its defense quest, item and
 * stage records are refreshed, and then its action receives the reply and continues.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class ItemGatheringReply : GenericPacketHandler<Packets.ItemGatheringReply>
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
            character.Action.ReceiveReply();
            character.Action.Continue();
        }
    }
}
