/*
 * Applies a defense-quest completion result to the user's character: its quests, recipes, servants
 * and stage. It then updates the screen state when new recipes arrived or no quest is active any
 * more. A living character that gained recipes also gets a notice.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// 管理者さんに、防衛クエスト完了要求した結果
    /// </summary>
    public class AdminDefenseQuestReply : GenericPacketHandler<Packets.AdminDefenseQuestReply>
    {
        public override void Do()
        {
            // The returned character receives all the child records that follow.
            var character = UserManager.Me.CharacterCenter.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            // DefenseQuestの更新
            foreach (var r in Packet.DefenseQuestDataRecords)
                character.DefenseQuestCenter.Upsert(r);

            // Recipeの更新
            foreach (var r in Packet.RecipeDataRecords)
                character.RecipeCenter.Upsert(r);

            // Servantの更新
            foreach (var r in Packet.ServantDataRecords)
                character.ServantCenter.Upsert(r, Logger.Reporter);

            // Stageの更新
            character.StageCenter.Upsert(Packet.StageDataRecord);

            // 自画面更新
            if (Packet.RecipeDataRecords.Length > 0             // 新パーツを解放したか、もしくは
                || character.DefenseQuestCenter.Active == null) // ゲーム終了かのいずれか
            {
                GameStateHelper.ReceiveDefenseQuestDone();
                // The first recipe's display name is localised and placed into the "$c_demandup"
                // text. The notice shows for 3 seconds and does not interrupt a notice already on
                // screen.
                if (character.Record.Alive && Packet.RecipeDataRecords.Length > 0)
                    NoticeBoxPanel.Show(string.Format(LocaleStringManager.Table["$c_demandup"], LocaleStringManager.Table[Packet.RecipeDataRecords[0].PartDisplayName]),
                        3f, false);
            }
        }
    }
}
