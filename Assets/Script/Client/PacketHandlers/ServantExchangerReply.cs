/*
 * Upserts the servant records from a servant exchange reply into a character the local user
 * already holds, found by instance id.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class ServantExchangerReply : GenericPacketHandler<Packets.ServantExchangerReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.FindByInstanceId(Packet.CharacterInstanceId);

            foreach (var record in Packet.ServantDataRecords)
            {
                character.ServantCenter.Upsert(record, Logger.Reporter);
            }
        }
    }
}
