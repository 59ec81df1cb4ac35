/*
 * Defense-quest state as the server sends it. Equals and == compare every public property by value
 * through ObjectEquals, so records with equal field contents are equal wherever they came from.
 */
namespace Assets.Script.Packets
{
    using System;
    using Assets.Script.DataType;

    public struct DefenseQuestDataRecord
    {
        public override bool Equals(object obj)
        {
            return obj is DefenseQuestDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(DefenseQuestDataRecord lhs, DefenseQuestDataRecord rhs)
        {
            // Boxes rhs into Equals. The != operator is its exact negation.
            return lhs.Equals(rhs);
        }

        public static bool operator !=(DefenseQuestDataRecord lhs, DefenseQuestDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public bool Complete { get; set; }
        public DateTime DoneTime { get; set; }
        public int DurationSeconds { get; set; }
        public long InstanceId { get; set; }
        public int MaxPoint { get; set; }
        public int Stage { get; set; }
        public bool Start { get; set; }
        public int TotalDamage { get; set; }
    }
}
