/*
 * Forwards a ping reply to GameStateHelper.Pong without reading the packet.
 */
namespace Assets.Script.Client.PacketHandlers
{
    public class PingReply : GenericPacketHandler<Packets.PingReply>
    {
        public override void Do()
        {
            GameStateHelper.Pong();
        }
    }
}
