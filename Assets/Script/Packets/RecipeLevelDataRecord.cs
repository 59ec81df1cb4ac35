/*
 * Pairs a recipe key and level with that level's durability and manufacturing lead time, in a
 * value record compared through Equals.
 */
namespace Assets.Script.Packets
{
    using Assets.Script.DataType;

    public struct RecipeLevelDataRecord
    {
        public override bool Equals(object obj)
        {
            return obj is RecipeLevelDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(RecipeLevelDataRecord lhs, RecipeLevelDataRecord rhs)
        {
            // Routes through Equals, so == and != always agree with it.
            return lhs.Equals(rhs);
        }

        public static bool operator !=(RecipeLevelDataRecord lhs, RecipeLevelDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public int Durability { get; set; }
        public string Key { get; set; }
        public int Level { get; set; }
        /// <summary>
        /// An int of milliseconds tops out at 2,147,483,647, about 24.8 days.
        /// </summary>
        public int ManufacturingLeadTimeMilliseconds { get; set; }
    }
}
