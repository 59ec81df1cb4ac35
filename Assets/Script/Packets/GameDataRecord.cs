/*
 * Carries a packet of game settings: conversion, delivery and research costs, slot cost tables,
 * ordered talents with their names and explanations, servant candidates and notices. Value
 * equality is handed to ObjectEquals.
 */
namespace Assets.Script.Packets
{
    using Assets.Script.DataType;

    public struct GameDataRecord
    {
        /// <summary>
        /// Anything that is not a boxed GameDataRecord, null included, is unequal; otherwise
        /// ObjectEquals.Equal decides.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is GameDataRecord && ObjectEquals.Equal(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Both operators go through Equals, so == and != always give opposite answers.
        /// </summary>
        public static bool operator ==(GameDataRecord lhs, GameDataRecord rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(GameDataRecord lhs, GameDataRecord rhs)
        {
            return !lhs.Equals(rhs);
        }

        public int ConvertCostAsRPoint { get; set; }
        public int ConvertUnit { get; set; }
        public int DeliveryChangeCostAsGold { get; set; }
        public string[] Notices { get; set; }
        public ItemPartData[] ItemPartData { get; set; }
        public int MaxSlotUpgradeLevel { get; set; }
        public ResearchIdType[] OrderedTalents { get; set; }
        public string[] OrderedTalentsDisplayName { get; set; }
        /// <summary>
        /// Jagged array: each outer entry holds its own array of explanation strings, and these may
        /// differ in length.
        /// </summary>
        public string[][] OrderedTalentsExplains { get; set; }
        public int ResearchCostAsGold { get; set; }
        public int ResearchTimeSeconds { get; set; }
        public ServantCandidateDataRecord[] ServantCandidateDataRecords { get; set; }
        public int[] ServantSlotOpenCostsAsGold { get; set; }
        public int[] ServantSlotUpgradeCostsAsRPoint { get; set; }
        public int[] TalentSlotUpgradeCostsAsGold { get; set; }
    }
}
