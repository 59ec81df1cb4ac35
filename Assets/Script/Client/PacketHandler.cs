/*
 * Base class for code that applies a received packet to client state. Create finds the handler by
 * reflection, using the packet's name as a class name in the PacketHandlers namespace. For
 * example, a packet named ChatReply maps to Assets.Script.Client.PacketHandlers.ChatReply. Create
 * then attaches the packet and a logger named after it. Create returns null when no such type
 * exists or the type is not a PacketHandler.
 */
using Assets.Script.Core;
using Assets.Script.Packets;
using System;

namespace Assets.Script.Client
{
    /// <summary>
    /// 受け取ったパケットに対する処理
    /// </summary>
    public abstract class PacketHandler
    {
        #region フィールド
        protected Packet BasePacket { get; private set; }
        protected internal ReplyPacket BaseReplyPacket { get; protected set; }
        protected Logger Logger { get; private set; }
        #endregion

        #region STATIC処理
        public static PacketHandler Create(Packet packet, IReporter reporter)
        {
            var type = Type.GetType(string.Format("Assets.Script.Client.PacketHandlers.{0}", packet.Name));
            if (type == null)
                return null;

            // Activator needs a public parameterless constructor on the handler class.
            var handler = Activator.CreateInstance(type) as PacketHandler;
            if (handler == null)
                return null;

            handler.BasePacket = packet;
            handler.Logger = new Logger(packet.Name, reporter);
            return handler;
        }
        #endregion
        #region 処理
        /// <summary>
        /// Subclasses apply BasePacket's contents here.
        /// </summary>
        public abstract void Do();

        /// <summary>
        /// 失敗時の処理を記載するときはここに書く
        /// </summary>
        public virtual void DoWhenFailed()
        {
        }
        #endregion
    }
}
