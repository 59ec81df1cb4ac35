/*
 * Carries one recipe's state as a value record: demand figures, experience beside its maximum,
 * learned and open flags, seven extra servant slot flags, material prices and the result item key.
 */
namespace Assets.Script.Packets
{
    using Assets.Script.DataType;

    public struct RecipeDataRecord
    {
        public override bool Equals(object obj)
        {
            // The type test runs first, so null or a boxed value of any other type returns false
            // without reaching ObjectEquals.
            return obj is RecipeDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(RecipeDataRecord lhs, RecipeDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(RecipeDataRecord lhs, RecipeDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public int Demand { get; set; }
        public int DemandTurnover { get; set; }
        public string DisplayName { get; set; }
        public float Exp { get; set; }
        public bool ExtraServantSlot1 { get; set; }
        public bool ExtraServantSlot2 { get; set; }
        public bool ExtraServantSlot3 { get; set; }
        public bool ExtraServantSlot4 { get; set; }
        public bool ExtraServantSlot5 { get; set; }
        public bool ExtraServantSlot6 { get; set; }
        public bool ExtraServantSlot7 { get; set; }
        public string Key { get; set; }
        public bool Learned { get; set; }
        public int Level { get; set; }
        /// <summary>
        /// Materials and ServantSlotLevels are arrays, so copying this struct copies only their
        /// references and both copies share one set of elements; unassigned, they are null.
        /// </summary>
        public BuyingPriceData[] Materials { get; set; }
        public int MaxDemand { get; set; }
        public float MaxExp { get; set; }
        public bool Open { get; set; }
        public string PartDisplayName { get; set; }
        public string ResultItemKey { get; set; }
        public int[] ServantSlotLevels { get; set; }
    }
}
