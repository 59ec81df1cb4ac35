/*
 * One delivery quest as the server sends it, compared by value over every public property through
 * ObjectEquals.
 */
namespace Assets.Script.Packets
{
    using System;
    using Assets.Script.DataType;

    public struct DeliveryQuestDataRecord
    {
        public override bool Equals(object obj)
        {
            return obj is DeliveryQuestDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(DeliveryQuestDataRecord lhs, DeliveryQuestDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(DeliveryQuestDataRecord lhs, DeliveryQuestDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public bool Clear { get; set; }
        /// <summary>
        /// Cooldown and duration are in milliseconds, unlike DurationSeconds in the defense quest
        /// record.
        /// </summary>
        public int CooldownMilliseconds { get; set; }
        public bool Deleted { get; set; }
        public int DurationMilliseconds { get; set; }
        public DateTime ExpireTime { get; set; }
        public long InstanceId { get; set; }
        /// <summary>
        /// Drawn from ItemPartType. A record whose part was never set holds Frame, the enum's 0.
        /// </summary>
        public ItemPartType ItemPart { get; set; }
        public string ObjectKey { get; set; }
        public int ObjectLevel { get; set; }
        public int ObjectQuantity { get; set; }
        /// <summary>
        /// Either Move or Reward; a default record holds Move.
        /// </summary>
        public QuestStepType Step { get; set; }
    }
}
