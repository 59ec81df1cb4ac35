/*
 * Holds research progress as arrays inside a value record, so copying it shares the arrays with
 * the original.
 */
namespace Assets.Script.Packets
{
    using Assets.Script.DataType;

    public struct ResearchDataRecord
    {
        public override bool Equals(object obj)
        {
            return obj is ResearchDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(ResearchDataRecord lhs, ResearchDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(ResearchDataRecord lhs, ResearchDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        // Ids and Levels are parallel arrays: the wire format (XmlSerializer) has no dictionaries.
        public ResearchIdType[] Ids { get; set; }
        /// <summary>
        /// Levels[i] goes with Ids[i], so both must have the same length and order;
        /// RPointSlotLevels stands outside that pairing.
        /// </summary>
        public int[] Levels { get; set; }
        public int[] RPointSlotLevels { get; set; }
    }
}
