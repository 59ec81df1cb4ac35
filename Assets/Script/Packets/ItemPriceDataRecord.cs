/*
 * The gold price of one item key at one level, compared by value over its three properties through
 * ObjectEquals.
 */
namespace Assets.Script.Packets
{
    using Assets.Script.DataType;

    public struct ItemPriceDataRecord
    {
        public override bool Equals(object obj)
        {
            // Rejects null and other types first. Otherwise Key, Level and PriceAsGold must all
            // match.
            return obj is ItemPriceDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(ItemPriceDataRecord lhs, ItemPriceDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(ItemPriceDataRecord lhs, ItemPriceDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public string Key { get; set; }
        public int Level { get; set; }
        public int PriceAsGold { get; set; }
    }
}
