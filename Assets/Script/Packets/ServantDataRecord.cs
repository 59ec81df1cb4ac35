/*
 * Holds one servant instance, identified by InstanceId, with its slot, object key, role, level,
 * fuel, work interval, next work time and paused and deleted flags.
 */
namespace Assets.Script.Packets
{
    using System;
    using Assets.Script.DataType;

    public struct ServantDataRecord
    {
        public override bool Equals(object obj)
        {
            return obj is ServantDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Passing rhs to Equals boxes it, so == always matches Equals.
        /// </summary>
        public static bool operator ==(ServantDataRecord lhs, ServantDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(ServantDataRecord lhs, ServantDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public bool Deleted { get; set; }
        public int Fuel { get; set; }
        public string IconImagePath { get; set; }
        public long InstanceId { get; set; }
        /// <summary>
        /// Whole milliseconds in an int: 90000 is 90 seconds, and the ceiling is about 24.8 days.
        /// </summary>
        public int IntervalMilliseconds { get; set; }
        public int Level { get; set; }
        public DateTime NextWorkTime { get; set; }
        public string ObjectKey { get; set; }
        public bool Paused { get; set; }
        public ServantRoleType Role { get; set; }
        public int SlotNumber { get; set; }
    }
}
