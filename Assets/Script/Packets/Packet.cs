namespace Assets.Script.Packets
{
    /// <summary>
    /// A request or reply. The client finds a reply's handler by this name, so it is the class name.
    /// </summary>
    public abstract class Packet
    {
        public string Name => GetType().Name;
    }

    /// <summary>
    /// "0" is success; any other code runs the handler's DoWhenFailed.
    /// </summary>
    public abstract class ReplyPacket : Packet
    {
        public string Result { get; set; }
    }

    public enum PlatformType
    {
        Guest,
        Facebook,
        Google
    }
}
