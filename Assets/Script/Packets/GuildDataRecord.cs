/*
 * One guild's summary as the server sends it. Equality walks every public property, and
 * GuildRequestDataRecord nests this struct, so its comparison reaches these fields too.
 */
namespace Assets.Script.Packets
{
    using Assets.Script.DataType;

    public struct GuildDataRecord
    {
        public override bool Equals(object obj)
        {
            return obj is GuildDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(GuildDataRecord lhs, GuildDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(GuildDataRecord lhs, GuildDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public bool AutomaticAcceptance { get; set; }
        public string GuildName { get; set; }
        public long InstanceId { get; set; }
        public long MasterCharacterInstanceId { get; set; }
        public string MasterName { get; set; }
        public int MaxMemberCount { get; set; }
        /// <summary>
        /// MemberCount and MaxMemberCount arrive as separate numbers, and the record itself does
        /// not check how they relate.
        /// </summary>
        public int MemberCount { get; set; }
        public int SignUpCostAsGold { get; set; }
    }
}
