/*
 * Defines the client's request payloads: each class extends Packet and adds only auto-properties,
 * and many add none, so for those nothing beyond the class itself and Packet's own members
 * identifies the request. Targets are named by long instance ids, string keys or slot numbers, and
 * several requests take a long[] InstanceIds to act on many records at once. The Admin-prefixed
 * classes carry explicit values such as quantities, points, levels and flags.
 */
namespace Assets.Script.Packets
{
    using System;
    using Assets.Script.DataType;

    public class AdminCharacterAlive : Packet
    {
        public bool Alive { get; set; }
    }

    public class AdminDefenseQuest : Packet
    {
        public bool Done { get; set; }
        public bool Expired { get; set; }
    }

    /// <summary>
    /// Quantity is a long here and in AdminRecipe, while AdminRecipe's Demand and
    /// AdminTimeMachine's Point are ints.
    /// </summary>
    public class AdminItem : Packet
    {
        public string Key { get; set; }
        public long Quantity { get; set; }
    }

    public class AdminRecipe : Packet
    {
        public int Demand { get; set; }
        public float Exp { get; set; }
        public string Key { get; set; }
        public long Quantity { get; set; }
    }

    /// <summary>
    /// Identical to RepairDone apart from ConditionBypassing; InstanceIds is an array, null when
    /// unset and empty when zero ids are sent.
    /// </summary>
    public class AdminRepairDone : Packet
    {
        public bool ConditionBypassing { get; set; }
        public long[] InstanceIds { get; set; }
    }

    public class AdminRepairGradeUp : Packet
    {
        public bool ConditionBypassing { get; set; }
    }

    /// <summary>
    /// Targets one research by ResearchIdType with a level; Open and Close are independent
    /// booleans, and both default to false.
    /// </summary>
    public class AdminResearch : Packet
    {
        public bool Close { get; set; }
        public ResearchIdType Id { get; set; }
        public int Level { get; set; }
        public bool Open { get; set; }
    }

    public class AdminTimeMachine : Packet
    {
        public int Point { get; set; }
    }

    public class CharacterBehaviorStart : Packet
    {
        public CharacterBehaviorType Behavior { get; set; }
        public string Key { get; set; }
    }

    public class CharacterBehaviorSyncer : Packet
    {
    }

    /// <summary>
    /// Sends both the long id and the name of one character.
    /// </summary>
    public class CharacterChoice : Packet
    {
        public long CharacterInstanceId { get; set; }
        public string CharacterName { get; set; }
    }

    public class CharacterDelete : Packet
    {
        public long CharacterInstanceId { get; set; }
    }

    /// <summary>
    /// Position is an int sent with the search name; GuildSearch uses the same pair of a name and
    /// an int Position.
    /// </summary>
    public class CharacterSearch : Packet
    {
        public string CharacterName { get; set; }
        public int Position { get; set; }
    }

    public class Chat : Packet
    {
        public string Message { get; set; }
    }

    public class DefenseQuestDone : Packet
    {
    }

    public class DefenseQuestSyncer : Packet
    {
    }

    public class DeliveryQuestChange : Packet
    {
    }

    /// <summary>
    /// DeliveryQuestDone and DeliveryQuestExpired each take a long[] of instance ids rather than a
    /// single id.
    /// </summary>
    public class DeliveryQuestDone : Packet
    {
        public long[] InstanceIds { get; set; }
    }

    public class DeliveryQuestExpired : Packet
    {
        public long[] InstanceIds { get; set; }
    }

    public class DeliveryQuestSyncer : Packet
    {
    }

    public class GuildDismiss : Packet
    {
    }

    public class GuildInfoUpdater : Packet
    {
    }

    /// <summary>
    /// Approval is sent for the character named by CharacterInstanceId;
    /// GuildMemberInvitationAcceptance pairs the same flag with a guild id instead.
    /// </summary>
    public class GuildMemberConfirm : Packet
    {
        public bool Approval { get; set; }
        public long CharacterInstanceId { get; set; }
    }

    public class GuildMemberEviction : Packet
    {
        public long CharacterInstanceId { get; set; }
    }

    public class GuildMemberInvitation : Packet
    {
        public long CharacterInstanceId { get; set; }
    }

    public class GuildMemberInvitationAcceptance : Packet
    {
        public bool Approval { get; set; }
        public long GuildInstanceId { get; set; }
    }

    public class GuildMemberInvitationCancel : Packet
    {
        public long CharacterInstanceId { get; set; }
    }

    public class GuildMemberLeave : Packet
    {
    }

    public class GuildMemberListUpdater : Packet
    {
    }

    public class GuildMemberSignUp : Packet
    {
        public long GuildInstanceId { get; set; }
    }

    public class GuildMemberSignUpCancel : Packet
    {
        public long GuildInstanceId { get; set; }
    }

    public class GuildRegistration : Packet
    {
        public string GuildName { get; set; }
    }

    public class GuildSearch : Packet
    {
        public string GuildName { get; set; }
        public int Position { get; set; }
    }

    public class GuildSettings : Packet
    {
        public bool AutomaticAcceptance { get; set; }
    }

    public class GuildSupplies : Packet
    {
    }

    public class ItemConverting : Packet
    {
    }

    public class ItemForging : Packet
    {
    }

    public class ItemGathering : Packet
    {
    }

    public class ItemResearching : Packet
    {
    }

    public class ItemSelling : Packet
    {
    }

    public class ItemSupplying : Packet
    {
    }

    /// <summary>
    /// Platform and Token reappear, with the same names and types, on LoginReply.
    /// </summary>
    public class Login : Packet
    {
        public PlatformType Platform { get; set; }
        public string Token { get; set; }
    }

    public class MyGameData : Packet
    {
    }

    public class MyUserData : Packet
    {
    }

    public class Ping : Packet
    {
    }

    public class PlayEnd : Packet
    {
    }

    /// <summary>
    /// The seven ExtraServantSlot flags match the seven on RecipeDataRecord by name; Key and Role
    /// go with them.
    /// </summary>
    public class RecipeAbilityOpener : Packet
    {
        public bool ExtraServantSlot1 { get; set; }
        public bool ExtraServantSlot2 { get; set; }
        public bool ExtraServantSlot3 { get; set; }
        public bool ExtraServantSlot4 { get; set; }
        public bool ExtraServantSlot5 { get; set; }
        public bool ExtraServantSlot6 { get; set; }
        public bool ExtraServantSlot7 { get; set; }
        public string Key { get; set; }
        public ItemRoleType Role { get; set; }
    }

    /// <summary>
    /// Names a single slot by int SlotNumber instead of the opener's seven booleans.
    /// </summary>
    public class RecipeAbilityUpgrader : Packet
    {
        public string Key { get; set; }
        public ItemRoleType Role { get; set; }
        public int SlotNumber { get; set; }
    }

    public class RecipeLearning : Packet
    {
        public string Key { get; set; }
        public ItemRoleType Role { get; set; }
    }

    public class RepairDone : Packet
    {
        public long[] InstanceIds { get; set; }
    }

    public class RepairGradeUp : Packet
    {
    }

    public class Resurrection : Packet
    {
    }

    /// <summary>
    /// Names the servant by InstanceId, while ServantHiring sends a Key in its place; both send
    /// ObjectKey and SlotNumber.
    /// </summary>
    public class ServantExchanger : Packet
    {
        public long InstanceId { get; set; }
        public string ObjectKey { get; set; }
        public int SlotNumber { get; set; }
    }

    public class ServantHiring : Packet
    {
        public string Key { get; set; }
        public string ObjectKey { get; set; }
        public int SlotNumber { get; set; }
    }

    /// <summary>
    /// Sends an explicit Paused value for one InstanceId; ServantDataRecord carries a Paused field
    /// of the same type.
    /// </summary>
    public class ServantPause : Packet
    {
        public long InstanceId { get; set; }
        public bool Paused { get; set; }
    }

    /// <summary>
    /// ServantSyncer and ServantTick both take a long[] of servant instance ids, so one request can
    /// cover many servants.
    /// </summary>
    public class ServantSyncer : Packet
    {
        public long[] InstanceIds { get; set; }
    }

    public class ServantTick : Packet
    {
        public long[] InstanceIds { get; set; }
    }

    /// <summary>
    /// SlotOpen and SlotUpgrade share the same Id and Role pair, differing only in class.
    /// </summary>
    public class SlotOpen : Packet
    {
        public ResearchIdType Id { get; set; }
        public ItemRoleType Role { get; set; }
    }

    public class SlotUpgrade : Packet
    {
        public ResearchIdType Id { get; set; }
        public ItemRoleType Role { get; set; }
    }

    /// <summary>
    /// Group and Receipt are plain strings, with no typed key like the ResearchIdType or
    /// ItemRoleType used elsewhere.
    /// </summary>
    public class StoreBuying : Packet
    {
        public string Group { get; set; }
        public string Receipt { get; set; }
    }
}
