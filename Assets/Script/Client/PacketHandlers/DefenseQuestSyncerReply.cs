/*
 * Overwrites the local player's character with a defense quest sync reply: the character record is
 * upserted, and the character it returns takes the quest, recipe, servant and stage records.
 * Unlike the done reply, no quest is told of a reply and no game-state or notice step follows.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class DefenseQuestSyncerReply : GenericPacketHandler<Packets.DefenseQuestSyncerReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            foreach (var record in Packet.DefenseQuestDataRecords)
            {
                character.DefenseQuestCenter.Upsert(record);
            }

            foreach (var record in Packet.RecipeDataRecords)
            {
                character.RecipeCenter.Upsert(record);
            }

            foreach (var record in Packet.ServantDataRecords)
            {
                character.ServantCenter.Upsert(record, Logger.Reporter);
            }

            character.StageCenter.Upsert(Packet.StageDataRecord);
        }
    }
}
