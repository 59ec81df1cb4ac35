/*
 * Holds repair grade progress and time machine points in one value record: RepairExp and
 * MaxRepairExp as floats, TimeMachinePoint and MaxTimeMachinePoint as ints.
 */
namespace Assets.Script.Packets
{
    using Assets.Script.DataType;

    public struct TimeMachineDataRecord
    {
        public override bool Equals(object obj)
        {
            return obj is TimeMachineDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(TimeMachineDataRecord lhs, TimeMachineDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(TimeMachineDataRecord lhs, TimeMachineDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public float MaxRepairExp { get; set; }
        public int MaxTimeMachinePoint { get; set; }
        /// <summary>
        /// RepairDataRecord has no grade field; the grade travels here, beside RepairDataRecords,
        /// in the repair replies.
        /// </summary>
        public int RepairGrade { get; set; }
        public float RepairExp { get; set; }
        public int TimeMachinePoint { get; set; }
    }
}
