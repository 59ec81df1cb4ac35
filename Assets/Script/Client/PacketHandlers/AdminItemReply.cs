/*
 * Finds the user's character by instance id, then upserts each returned item and the stage record
 * into it.
 */
namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// 管理者さんが、いろんなことをした結果
    /// </summary>
    public class AdminItemReply : GenericPacketHandler<Packets.AdminItemReply>
    {
        public override void Do()
        {
            // The character is looked up, not upserted, so the reply only updates an existing
            // character.
            var character = UserManager.Me.CharacterCenter.FindByInstanceId(Packet.CharacterInstanceId);

            // Itemの更新
            foreach (var r in Packet.ItemDataRecords)
                character.ItemCenter.Upsert(r);

            // Stageの更新
            character.StageCenter.Upsert(Packet.StageDataRecord);
        }
    }
}
