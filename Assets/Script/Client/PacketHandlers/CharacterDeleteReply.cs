/*
 * Applies a character deletion result. It upserts the returned character record into the user's
 * list, then moves the game state on.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// 管理者さんが、キャラクターを削除した結果
    /// </summary>
    public class CharacterDeleteReply : GenericPacketHandler<Packets.CharacterDeleteReply>
    {
        public override void Do()
        {
            // Userの更新
            UserManager.Me.CharacterCenter.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            // ゲーム状態遷移
            GameStateHelper.ReceiveMyCharacterDelete();
        }
    }
}
