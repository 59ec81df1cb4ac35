/*
 * Applies a chat result. It upserts the user's character, stores the returned messages and
 * schedules the next chat check. Busy chat is checked again sooner than quiet chat.
 */
using Assets.Script.Packets;
using System.Linq;
using UnityEngine;

namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// 管理者さんが、周りの人と話した結果
    /// </summary>
    public class ChatReply : GenericPacketHandler<Packets.ChatReply>
    {
        public override void Do()
        {
            // Characterの更新
            UserManager.Me.CharacterCenter.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            // Messageの更新
            MessageManager.AddNew(Packet.MessageDataRecords);

            // タスク更新
            if (Packet.MessageDataRecords.Any())
            {
                // The delay is the age of the last message, clamped to 3 to 60 seconds. A message
                // 10 s old gives a 10 s delay, one 1 s old gives 3 s, and one 5 minutes old gives
                // 60 s.
                var diff = Mathf.Clamp((float)(TimeHelper.Now - Packet.MessageDataRecords.Last().Time).TotalSeconds, 3, 60);
                ChatCheckTask.StartNew(TimeHelper.Now.AddSeconds(diff), Log.Instance);
            }
            else
            {
                // With no messages returned, the next check waits the full 60 seconds.
                ChatCheckTask.StartNew(TimeHelper.Now.AddSeconds(60), Log.Instance);
            }
        }
    }
}
