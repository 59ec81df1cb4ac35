/*
 * Applies a resurrection result. It upserts the character through CharacterManager, refreshes its
 * defense quests and servants, and then moves the game to the resurrected state if the character
 * is alive or to defeat if not.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// 管理者さんが、キャラクターを生き返らせた結果
    /// </summary>
    public class AdminCharacterAliveReply : GenericPacketHandler<Packets.AdminCharacterAliveReply>
    {
        public override void Do()
        {
            // The character is upserted first so that the returned object is the one the child
            // records are stored under.
            var character = CharacterManager.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            // DefenseQuestの更新
            foreach (var r in Packet.DefenseQuestDataRecords)
                character.DefenseQuestCenter.Upsert(r);

            // Servantの更新
            foreach (var r in Packet.ServantDataRecords)
                character.ServantCenter.Upsert(r, Logger.Reporter);

            // 勝敗状態の更新
            if (character.Record.Alive)
                GameStateHelper.ReceiveResurrection();
            else
                GameStateHelper.Defeat();
        }
    }
}
