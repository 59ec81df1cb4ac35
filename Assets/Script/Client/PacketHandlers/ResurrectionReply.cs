/*
 * Applies a resurrection reply: the local character is upserted, and its defense quest, item,
 * servant and stage records are refreshed. The game state is notified only after all of that data
 * is in place.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class ResurrectionReply : GenericPacketHandler<Packets.ResurrectionReply>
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

            foreach (var record in Packet.ServantDataRecords)
            {
                character.ServantCenter.Upsert(record, Logger.Reporter);
            }

            character.StageCenter.Upsert(Packet.StageDataRecord);

            GameStateHelper.ReceiveResurrection();
        }
    }
}
