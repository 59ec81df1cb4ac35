/*
 * A guild request with the character and guild it targets. ObjectEquals reaches the nested records
 * through their own Equals, so a change in any nested field counts as a difference.
 */
namespace Assets.Script.Packets
{
    using Assets.Script.DataType;

    public struct GuildRequestDataRecord
    {
        public override bool Equals(object obj)
        {
            return obj is GuildRequestDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(GuildRequestDataRecord lhs, GuildRequestDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(GuildRequestDataRecord lhs, GuildRequestDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public bool Deleted { get; set; }
        public long InstanceId { get; set; }
        /// <summary>
        /// The kind of request. When it was never set it holds Invitation, the enum's 0.
        /// </summary>
        public GuildRequestType Request { get; set; }
        public CharacterDataRecord TargetCharacterDataRecord { get; set; }
        public GuildDataRecord TargetGuildDataRecord { get; set; }
    }
}
