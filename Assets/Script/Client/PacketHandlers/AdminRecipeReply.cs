/*
 * Applies a parts-production result to the user's character, looked up by instance id. It upserts
 * items, item prices, recipes and recipe levels, then the single stage record. Every record list
 * may be empty, in which case that part is left unchanged.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// 管理者さんが、パーツの生産をした結果
    /// </summary>
    public class AdminRecipeReply : GenericPacketHandler<Packets.AdminRecipeReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.FindByInstanceId(Packet.CharacterInstanceId);

            // Itemの更新
            foreach (var r in Packet.ItemDataRecords)
                character.ItemCenter.Upsert(r);

            // ItemPriceの更新
            foreach (var r in Packet.ItemPriceDataRecords)
                character.ItemPriceCenter.Upsert(r);

            // Recipeの更新
            foreach (var r in Packet.RecipeDataRecords)
                character.RecipeCenter.Upsert(r);

            // RecipeLevelの更新
            foreach (var r in Packet.RecipeLevelDataRecords)
                character.RecipeLevelCenter.Upsert(r);

            // Stageの更新
            character.StageCenter.Upsert(Packet.StageDataRecord);
        }
    }
}
