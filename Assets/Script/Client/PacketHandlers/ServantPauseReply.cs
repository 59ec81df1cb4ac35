/*
 * Upserts the servant records from a servant pause reply into a character the local user already
 * holds, found by instance id.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    public class ServantPauseReply : GenericPacketHandler<Packets.ServantPauseReply>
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
