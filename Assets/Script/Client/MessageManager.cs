/*
 * Keeps the in-memory list of chat and system messages and tells listeners about each new batch.
 * AddMySpeech and AddNewSystemMessage each build one record stamped with the current local time
 * and pass it through AddNew. AddNew wraps the records as Message objects, appends them to _values
 * and raises OnAdded with only that batch. All exposes the list that AddNew grows.
 */
using Assets.Script.Packets;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// Message管理クラス
    /// 一覧管理用にIDを振る処理が加わったので
    /// MessageManager.Allを直接走査してはならない
    /// </summary>
    public static class MessageManager
    {
        #region 処理
        /// <summary>
        /// チャットを送信する
        /// </summary>
        /// <param name="message"></param>
        public static void AddMySpeech(string message)
        {
            // 自分の発言をChatMessageデータとして登録
            AddNew(new[]
            {
                new MessageDataRecord
                {
                    // The talker name wraps the own character's name in angle brackets, so a
                    // character named Hero is shown as "<Hero>".
                    Message = message,
                    TalkerName = string.Format("<{0}>", CharacterManager.Me.Record.Name),
                    Time = TimeHelper.Now.ToLocalTime()
                }
            });
        }

        /// <summary>
        /// 新しいゲーム内メッセージを追加する
        /// </summary>
        /// <param name="records"></param>
        public static Message[] AddNew(MessageDataRecord[] records)
        {
            // ToArray fixes one set of Message instances, so the list, the event handlers and the
            // caller all get the same objects rather than new wrappers from a re-run query.
            var messages = records.Select(r => new Message(r)).ToArray();
            _values.AddRange(messages);
            // An empty records array appends nothing, raises no event and returns an empty array.
            RaiseOnAdded(messages);
            return messages;
        }

        /// <summary>
        /// システムメッセージを新規作成し、追加する
        /// </summary>
        /// <param name="message"></param>
        public static void AddNewSystemMessage(string message)
        {
            AddNew(new[]
            {
                new MessageDataRecord
                {
                    Message = message,
                    TalkerName = "<System>",
                    Time = TimeHelper.Now.ToLocalTime()
                }
            });
        }
        #endregion

        #region イベント
        public static event System.Action<Message[]> OnAdded;

        private static void RaiseOnAdded(Message[] values)
        {
            // Empty batches are dropped so subscribers never receive a zero-length array.
            if (values.Length > 0)
            {
                // The event is null while nothing is subscribed.
                if (OnAdded != null)
                    OnAdded(values);
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Messages are kept in arrival order and are never removed here.
        /// </summary>
        static List<Message> _values = new List<Message>();
        public static IEnumerable<Message> All
        {
            get
            {
                return _values;
            }
        }
        #endregion
    }
}
