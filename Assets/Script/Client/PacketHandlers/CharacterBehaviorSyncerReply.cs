/*
 * Applies a sync of another player's character: its position and related state. The character is
 * upserted through CharacterManager, and its action then continues if one is running or starts
 * otherwise.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// 管理者さんに、CharacterBehaviorSyncerクエリをした結果
    /// ＝他プレイヤーキャラクターの座標等の同期情報
    /// </summary>
    public class CharacterBehaviorSyncerReply : GenericPacketHandler<Packets.CharacterBehaviorSyncerReply>
    {
        public override void Do()
        {
            // Characterの更新
            var character = CharacterManager.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            // 行動中なら継続、そうでなければ開始
            if (character.Action.Working)
                character.Action.Continue();
            else
                character.Action.Start();
        }
    }
}
