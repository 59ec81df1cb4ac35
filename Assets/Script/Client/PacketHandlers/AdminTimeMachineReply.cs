/*
 * Applies a time machine repair result. The character is upserted from the packet, and its defense
 * quests and time machine record are then refreshed.
 */
using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// 管理者さんが、タイムマシンを修理した結果
    /// </summary>
    public class AdminTimeMachineReply : GenericPacketHandler<Packets.AdminTimeMachineReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            // DefenseQuestの更新
            foreach (var r in Packet.DefenseQuestDataRecords)
                character.DefenseQuestCenter.Upsert(r);

            // TimeMachineの更新
            character.TimeMachineCenter.Upsert(Packet.TimeMachineDataRecord);
        }
    }
}
