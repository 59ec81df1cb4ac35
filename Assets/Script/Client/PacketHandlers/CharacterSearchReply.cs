/*
 * Hands the found character records and the reporter to CharacterManager as the current search
 * result.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// 管理者さんが、キャラクターを探した結果
    /// </summary>
    public class CharacterSearchReply : GenericPacketHandler<Packets.CharacterSearchReply>
    {
        public override void Do()
        {
            // Characterの更新
            CharacterManager.SetSearchResult(Packet.CharacterDataRecords, Logger.Reporter);
        }
    }
}
