/*
 * Applies the server's character choice. It records the chosen character's id as the own
 * character, upserts it into the user's list and advances the game state.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// 管理者さんが、キャラクターを選んだ結果
    /// </summary>
    public class CharacterChoiceReply : GenericPacketHandler<Packets.CharacterChoiceReply>
    {
        public override void Do()
        {
            // 自キャラクターIDの設定
            CharacterManager.MyId = Packet.CharacterDataRecord.InstanceId;

            // Userの更新
            UserManager.Me.CharacterCenter.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            // ゲーム状態遷移
            GameStateHelper.ReceiveMyCharacterData();
        }
    }
}
