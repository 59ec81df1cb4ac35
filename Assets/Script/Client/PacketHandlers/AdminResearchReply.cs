/*
 * Applies a research result to the user's character, looked up by instance id. It upserts one
 * research record and one stage record.
 */
namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// 管理者さんが、技術研究をした結果
    /// </summary>
    public class AdminResearchReply : GenericPacketHandler<Packets.AdminResearchReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.FindByInstanceId(Packet.CharacterInstanceId);

            // Researchの更新
            character.ResearchCenter.Upsert(Packet.ResearchDataRecord);

            // Stageの更新
            character.StageCenter.Upsert(Packet.StageDataRecord);
        }
    }
}
