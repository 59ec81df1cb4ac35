/*
 * Describes one servant option by Key, with display text, icon path, level, power, fuel, role and
 * a gold price; it has no InstanceId or SlotNumber, unlike ServantDataRecord.
 */
namespace Assets.Script.Packets
{
    using Assets.Script.DataType;

    public struct ServantCandidateDataRecord
    {
        public override bool Equals(object obj)
        {
            return obj is ServantCandidateDataRecord && ObjectEquals.Equal(this, obj);
        }

        /// <summary>
        /// Hashing uses the runtime's default for value types, which is computed from the struct's
        /// fields rather than through ObjectEquals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(ServantCandidateDataRecord lhs, ServantCandidateDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(ServantCandidateDataRecord lhs, ServantCandidateDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public string Description { get; set; }
        public string DisplayName { get; set; }
        public int Fuel { get; set; }
        public string IconImagePath { get; set; }
        public string Key { get; set; }
        public int Level { get; set; }
        public int Power { get; set; }
        public int PriceAsGold { get; set; }
        public ServantRoleType Role { get; set; }
    }
}
