/*
 * Gathers stage-wide figures in one value record: durability beside its maximum, a damage rate,
 * defense quest points, a convert result quantity and two prices in RPoint.
 */
namespace Assets.Script.Packets
{
    using Assets.Script.DataType;

    public struct StageDataRecord
    {
        public override bool Equals(object obj)
        {
            return obj is StageDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(StageDataRecord lhs, StageDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(StageDataRecord lhs, StageDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public int ConvertResultQuantity { get; set; }
        /// <summary>
        /// DamageRate is the only float; the other six properties are ints.
        /// </summary>
        public float DamageRate { get; set; }
        public int DefenseQuestPoint { get; set; }
        public int Durability { get; set; }
        public int MaxDurability { get; set; }
        public int RecipePriceAsRPoint { get; set; }
        public int TalentPriceAsRPoint { get; set; }
    }
}
