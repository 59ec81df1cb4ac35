/*
 * One item stack as the server sends it. ObjectEquals compares Roles element by element, so two
 * records with separate arrays holding {Iron, Stone} in the same order are equal.
 */
namespace Assets.Script.Packets
{
    using Assets.Script.DataType;

    public struct ItemDataRecord
    {
        public override bool Equals(object obj)
        {
            return obj is ItemDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(ItemDataRecord lhs, ItemDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(ItemDataRecord lhs, ItemDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public string DisplayName { get; set; }
        public string IconImagePath { get; set; }
        public string Key { get; set; }
        public int Level { get; set; }
        public long Quantity { get; set; }
        /// <summary>
        /// Order matters here: {Iron, Stone} and {Stone, Iron} differ, and a null array equals only
        /// another null.
        /// </summary>
        public ItemRoleType[] Roles { get; set; }
    }
}
