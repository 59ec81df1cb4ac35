/*
 * Describes one repair entry, identified by InstanceId: an object key with level and quantity, an
 * item back key with quantity, experience, reward points, group, a quest step and a deleted flag.
 */
namespace Assets.Script.Packets
{
    using Assets.Script.DataType;

    public struct RepairDataRecord
    {
        public override bool Equals(object obj)
        {
            return obj is RepairDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(RepairDataRecord lhs, RepairDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(RepairDataRecord lhs, RepairDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public bool Deleted { get; set; }
        public int Exp { get; set; }
        public int Group { get; set; }
        /// <summary>
        /// A long, the same type RepairDone and AdminRepairDone send in their InstanceIds arrays.
        /// </summary>
        public long InstanceId { get; set; }
        public string ItemBackKey { get; set; }
        public int ItemBackQuantity { get; set; }
        public string ObjectKey { get; set; }
        public int ObjectLevel { get; set; }
        public int ObjectQuantity { get; set; }
        public int RewardPoint { get; set; }
        public QuestStepType Step { get; set; }
    }
}
