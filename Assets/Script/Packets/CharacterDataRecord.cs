/*
 * One character as the server sends it, compared by value. Equals reflects over every public
 * property, so two records are equal only when each property matches.
 */
namespace Assets.Script.Packets
{
    using System;
    using Assets.Script.DataType;

    public struct CharacterDataRecord
    {
        public override bool Equals(object obj)
        {
            // The type test rejects null and other types before the reflective walk. The struct is
            // boxed to object when it is handed to ObjectEquals.
            return obj is CharacterDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// This compares all properties, so adding a property also widens what counts as a change.
        /// </summary>
        public static bool operator ==(CharacterDataRecord lhs, CharacterDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(CharacterDataRecord lhs, CharacterDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public bool Alive { get; set; }
        public string CreatedClientVersion { get; set; }
        public CharacterBehaviorType CurrentBehavior { get; set; }
        public DateTime CurrentBehaviorTime { get; set; }
        /// <summary>
        /// When true, UserCharacterCenter.Upsert updates and then removes the cached character, or
        /// skips adding one it has not seen.
        /// </summary>
        public bool Deleted { get; set; }
        public long GuildInstanceId { get; set; }
        public float GuildLevelGauge { get; set; }
        public string GuildLevelGaugeString { get; set; }
        public string GuildLevelString { get; set; }
        public DateTime GuildMasterBuffEndTime { get; set; }
        public string GuildMasterBuffIconImagePath { get; set; }
        public int GuildMemberEvictCostAsGold { get; set; }
        public int GuildRegistrationCostAsGold { get; set; }
        public string GuildSuppliesDebuffIconImagePath { get; set; }
        /// <summary>
        /// The key by which UserCharacterCenter.Upsert finds a cached character across all users.
        /// </summary>
        public long InstanceId { get; set; }
        public string Name { get; set; }
        public string NameWithTag { get; set; }
        public int NextGuildSuppliesIntervalMinutes { get; set; }
        public DateTime NextGuildSuppliesTime { get; set; }
        public bool Online { get; set; }
        public long PlayTimeSeconds { get; set; }
        public int ResurrectionCostAsCash { get; set; }
        public string Tag { get; set; }
        public bool Win { get; set; }
    }
}
