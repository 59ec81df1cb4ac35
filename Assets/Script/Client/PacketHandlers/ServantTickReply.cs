using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// Applies servants' work: the items they yielded, then the servants with their next work time.
    /// </summary>
    public class ServantTickReply : GenericPacketHandler<Packets.ServantTickReply>
    {
        public override void Do()
        {
            var character = CharacterManager.Find(Packet.CharacterInstanceId);

            foreach (var record in Packet.ItemDataRecords)
            {
                character.ItemCenter.Upsert(record);
            }

            foreach (var record in Packet.ServantDataRecords)
            {
                character.ServantCenter.Upsert(record, Logger.Reporter);
            }
        }
    }
}
