/*
 * Enumerations shared by the packet records and the game data. None of them sets explicit values,
 * so each member's number is its position in the declaration, counted from 0. The first member is
 * what a record field of that type holds before it is set.
 */
namespace Assets.Script.DataType
{
    /// <summary>
    /// A character's current activity, carried in CharacterDataRecord.CurrentBehavior. None is 0,
    /// the value a default record holds.
    /// </summary>
    public enum CharacterBehaviorType
    {
        None,
        Stop,
        Rest,
        Convert,
        Forge,
        Gather,
        Research,
        Sell,
        Supply
    }

    /// <summary>
    /// An ad reward's content.
    /// </summary>
    public enum ContentType
    {
    }

    /// <summary>
    /// The kind of a GuildRequestDataRecord. Invitation is 0, so a Request that was never set reads
    /// as an invitation.
    /// </summary>
    public enum GuildRequestType
    {
        Invitation,
        InvitationCancel,
        Invite,
        SignUp,
        SignUpCancel,
        SignUpWait
    }

    /// <summary>
    /// The parts that delivery quests ask for; the client names none, the game data does.
    /// </summary>
    public enum ItemPartType
    {
        /// <summary>
        /// Frame is 0, so a DeliveryQuestDataRecord whose ItemPart was never set holds Frame.
        /// </summary>
        Frame,
        Gear,
        Rope
    }

    /// <summary>
    /// What an item is for. Names are data too: sprite paths ("Image/" + name) and servant object keys (lower case).
    /// </summary>
    public enum ItemRoleType
    {
        /// <summary>
        /// ItemDataRecord.Roles and BuyingPriceData.ItemRole hold these values, and Alchemy, at 0,
        /// is the default. The names feed paths and keys, so renaming a member changes which sprite
        /// or object it finds.
        /// </summary>
        Alchemy,
        BarkPlate,
        Cash,
        Coal,
        CommonWood,
        ConsumerCard,
        EnergyResourceCard,
        Engineering,
        Fiber,
        FuelResourceCard,
        Gold,
        Iron,
        Leather,
        MetalResourceCard,
        PartResourceCard,
        ProductResourceCard,
        RatioResourceCard,
        ResearchPoint,
        ReservoirCard,
        Sample,
        Seed,
        Smithery,
        Stone,
        Sulfur,
        TraceA,
        TrapResourceCard,
        Tree,
        Wood,
        WoodPlate,
        /// <summary>
        /// These two members have non-ASCII names. As with the rest, the name itself is the data,
        /// so keep the characters exactly as written.
        /// </summary>
        育成,
        通常
    }

    /// <summary>
    /// The step of a DeliveryQuestDataRecord. Move is 0, so a default record is at Move.
    /// </summary>
    public enum QuestStepType
    {
        Move,
        Reward
    }

    /// <summary>
    /// Research, talent and slot unlocks. Member names are data: keep their spelling, the full-width digits included.
    /// </summary>
    public enum ResearchIdType
    {
        /// <summary>
        /// None and the member after it are two separate values, 0 and 1. A test against one of
        /// them does not match the other.
        /// </summary>
        None,
        無し,
        /// <summary>
        /// From here the numbering goes on from 2 in declaration order, so inserting or reordering
        /// a member shifts the number of every member below it.
        /// </summary>
        AS14_AutomaticCratePutter,
        Alchemy,
        AutoConverterServantSlotIron1,
        AutoConverterServantSlotIron2,
        AutoConverterServantSlotIron3,
        AutoConverterServantSlotStone1,
        AutoConverterServantSlotStone2,
        AutoConverterServantSlotStone3,
        AutoConverterServantSlotTree1,
        AutoConverterServantSlotTree2,
        AutoConverterServantSlotTree3,
        B20Recovery,
        BarkPlateSlotUpgrade,
        BarkPlateSlotUpgradeLv2,
        CommonWoodSlotUpgrade,
        CommonWoodSlotUpgradeLv2,
        ConsumerCardSlot,
        ConsumerCardSlot_L2,
        ConsumerCardSlot_L3,
        ConsumerCardSlot_L4,
        ConsumerCardSlot_L5,
        EnergyResourceCardSlot,
        EnergyResourceCardSlot_L2,
        EnergyResourceCardSlot_L3,
        EnergyResourceCardSlot_L4,
        EnergyResourceCardSlot_L5,
        FuelResourceCardSlot,
        FuelResourceCardSlot_L2,
        FuelResourceCardSlot_L3,
        FuelResourceCardSlot_L4,
        FuelResourceCardSlot_L5,
        IronServantSlotAuto,
        IronServantSlotAuto2,
        IronServantSlotAuto3,
        IronServantSlotAuto4,
        IronServantSlotAuto5,
        IronServantSlotAuto6,
        MetalResourceCardSlot,
        MetalResourceCardSlot_L2,
        MetalResourceCardSlot_L3,
        MetalResourceCardSlot_L4,
        MetalResourceCardSlot_L5,
        ProductResourceCardSlot,
        ProductResourceCardSlot_L2,
        ProductResourceCardSlot_L3,
        ProductResourceCardSlot_L4,
        ProductResourceCardSlot_L5,
        RatioResourceCardSlot,
        RatioResourceCardSlot_L2,
        RatioResourceCardSlot_L3,
        RatioResourceCardSlot_L4,
        RatioResourceCardSlot_L5,
        S13RecoveryPremiumSlot,
        S37RecoveryGoldSlot,
        S57RecoveryPlatinumSlot,
        S77RecoveryDiamondSlot,
        S7RecoveryBasicSlot,
        S93RecoveryRide,
        SeedServantSlotAuto,
        SeedServantSlotAuto2,
        SeedServantSlotAuto3,
        SeedServantSlotAuto4,
        SeedServantSlotAuto5,
        SeedServantSlotAuto6,
        SelloutSlotUpgrade,
        SlotAutoGold,
        SlotAutoGold2,
        SlotAutoGold3,
        SlotAutoGold4,
        SlotAutoGold5,
        SlotAutoGold6,
        StoneServantSlotAuto,
        StoneServantSlotAuto2,
        StoneServantSlotAuto3,
        StoneServantSlotAuto4,
        StoneServantSlotAuto5,
        StoneServantSlotAuto6,
        TraceAServantSlotAuto,
        TraceAServantSlotAuto2,
        TraceAServantSlotAuto3,
        TraceAServantSlotAuto4,
        TraceAServantSlotAuto5,
        TraceAServantSlotAuto6,
        TrapResourceCardSlot,
        TrapResourceCardSlot_L2,
        TrapResourceCardSlot_L3,
        TrapResourceCardSlot_L4,
        TrapResourceCardSlot_L5,
        TreeServantSlotAuto,
        TreeServantSlotAuto2,
        TreeServantSlotAuto3,
        TreeServantSlotAuto4,
        TreeServantSlotAuto5,
        TreeServantSlotAuto6,
        WoodPlateSlotUpgrade,
        WoodPlateSlotUpgradeLv2,
        WoodServantSlotAuto,
        WoodServantSlotAuto2,
        WoodServantSlotAuto3,
        WoodServantSlotAuto4,
        WoodServantSlotAuto5,
        WoodServantSlotAuto6,
        /// <summary>
        /// These last two names use full-width digits, so a search typed with ASCII digits will not
        /// find them.
        /// </summary>
        補助枠拡張２,
        補助枠拡張３
    }

    /// <summary>
    /// A servant's role. Together with a level it selects the hire template in
    /// ServantManager.FindCandidate, whose FirstOrDefault yields the type's default when no
    /// template matches that pair.
    /// </summary>
    public enum ServantRoleType
    {
        Belly,
        Collecting,
        Employee,
        Leader,
        Manufacturer,
        Mouth,
        Neck,
        PartItem,
        ResourceItem,
        Transferring
    }
}
