using Assets.Script.Packets;

namespace Assets.Script.Client
{
    /// <summary>
    /// A handler of one reply type, with the reply typed.
    /// </summary>
    public abstract class GenericPacketHandler<T> : PacketHandler where T : ReplyPacket
    {
        protected T Packet => (T)BasePacket;
    }
}
