/*
 * Applies the server's answer to a request to start an action. It upserts the user's character and
 * then moves its action on.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// 管理者さんに、CharacterBehaviorStart(行動の開始要求)をした結果
    /// </summary>
    public class CharacterBehaviorStartReply : GenericPacketHandler<Packets.CharacterBehaviorStartReply>
    {
        public override void Do()
        {
            // Characterの更新
            var character = UserManager.Me.CharacterCenter.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            // 行動を更新してStartに移行
            character.Action.ReceiveReply();
            // ReceiveReply runs before Start.
            character.Action.Start();
        }
    }
}
