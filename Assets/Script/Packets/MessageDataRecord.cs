/*
 * One message with its talker's name and guild and a time, compared by value through ObjectEquals.
 * Two messages with the same text, talker and time count as one unchanged record.
 */
namespace Assets.Script.Packets
{
    using System;
    using Assets.Script.DataType;

    public struct MessageDataRecord
    {
        public override bool Equals(object obj)
        {
            return obj is MessageDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(MessageDataRecord lhs, MessageDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(MessageDataRecord lhs, MessageDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public string Message { get; set; }
        public string TalkerGuildName { get; set; }
        public string TalkerName { get; set; }
        /// <summary>
        /// DateTime.Equals compares ticks and ignores Kind, so equal ticks with a different Kind
        /// still match.
        /// </summary>
        public DateTime Time { get; set; }
    }
}
