/*
 * Value record of a user's session id, character slot limit and goods bought once, whose equality
 * checks the type and then goes through ObjectEquals.Equal.
 */
namespace Assets.Script.Packets
{
    using Assets.Script.DataType;

    public struct UserDataRecord
    {
        public override bool Equals(object obj)
        {
            return obj is UserDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Both operators box rhs and defer to Equals, so they always agree with it.
        /// </summary>
        public static bool operator ==(UserDataRecord lhs, UserDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(UserDataRecord lhs, UserDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public string[] BoughtOnceGoods { get; set; }
        public int MaxCharacterSlot { get; set; }
        public string SessionId { get; set; }
    }
}
