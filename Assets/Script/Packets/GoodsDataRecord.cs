/*
 * One shop entry as the server sends it, compared by value through ObjectEquals over each public
 * property: strings by content, numbers and flags by value.
 */
namespace Assets.Script.Packets
{
    using Assets.Script.DataType;

    public struct GoodsDataRecord
    {
        public override bool Equals(object obj)
        {
            // The is-test returns false for null or any other type before ObjectEquals reflects
            // over the properties.
            return obj is GoodsDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(GoodsDataRecord lhs, GoodsDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(GoodsDataRecord lhs, GoodsDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public string Description { get; set; }
        public string Group { get; set; }
        public string IconImagePath { get; set; }
        public int PageNumber { get; set; }
        public int PriceAsCash { get; set; }
        public bool RealMoney { get; set; }
        public string Title { get; set; }
    }
}
