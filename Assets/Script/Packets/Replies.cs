/*
 * Defines the server's reply payloads: each class extends ReplyPacket and only adds
 * auto-properties, and every request class in Requests.cs has a counterpart here named with a
 * Reply suffix. Most replies name the character either by a full CharacterDataRecord or by
 * CharacterInstanceId alone, then add arrays of item, quest, recipe, servant, guild or repair
 * records. Single record properties are structs, so one left unassigned reads as a default record
 * of zeroes and nulls, never null; unassigned arrays are null, so readers must test arrays before
 * iterating.
 */
namespace Assets.Script.Packets
{
    using System;
    using Assets.Script.DataType;

    /// <summary>
    /// Carries the full character with its defense quests and servants; AdminTimeMachineReply swaps
    /// the servants for a single TimeMachineDataRecord.
    /// </summary>
    public class AdminCharacterAliveReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public DefenseQuestDataRecord[] DefenseQuestDataRecords { get; set; }
        public ServantDataRecord[] ServantDataRecords { get; set; }
    }

    /// <summary>
    /// Has exactly the five properties of DefenseQuestDoneReply and DefenseQuestSyncerReply, so all
    /// three report the same set of records.
    /// </summary>
    public class AdminDefenseQuestReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public DefenseQuestDataRecord[] DefenseQuestDataRecords { get; set; }
        public RecipeDataRecord[] RecipeDataRecords { get; set; }
        public ServantDataRecord[] ServantDataRecords { get; set; }
        public StageDataRecord StageDataRecord { get; set; }
    }

    /// <summary>
    /// Names the character only by CharacterInstanceId, with items and the stage record;
    /// GuildSuppliesReply has the same three plus a Results string array.
    /// </summary>
    public class AdminItemReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public StageDataRecord StageDataRecord { get; set; }
    }

    /// <summary>
    /// Property for property the same as RecipeLearningReply, including both ItemPriceDataRecords
    /// and RecipeLevelDataRecords alongside the recipes.
    /// </summary>
    public class AdminRecipeReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public ItemPriceDataRecord[] ItemPriceDataRecords { get; set; }
        public RecipeDataRecord[] RecipeDataRecords { get; set; }
        public RecipeLevelDataRecord[] RecipeLevelDataRecords { get; set; }
        public StageDataRecord StageDataRecord { get; set; }
    }

    /// <summary>
    /// Same five properties as RepairDoneReply; its request differs by a ConditionBypassing flag,
    /// not by what comes back.
    /// </summary>
    public class AdminRepairDoneReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public DefenseQuestDataRecord[] DefenseQuestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public RepairDataRecord[] RepairDataRecords { get; set; }
        public TimeMachineDataRecord TimeMachineDataRecord { get; set; }
    }

    /// <summary>
    /// Mirrors RepairGradeUpReply exactly; RepairDataRecord has no grade field, so the grade itself
    /// lives in the TimeMachineDataRecord here.
    /// </summary>
    public class AdminRepairGradeUpReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public RepairDataRecord[] RepairDataRecords { get; set; }
        public TimeMachineDataRecord TimeMachineDataRecord { get; set; }
    }

    /// <summary>
    /// Returns one ResearchDataRecord, not an array, whose parallel Ids and Levels arrays hold the
    /// entries; the stage record comes with it.
    /// </summary>
    public class AdminResearchReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public ResearchDataRecord ResearchDataRecord { get; set; }
        public StageDataRecord StageDataRecord { get; set; }
    }

    /// <summary>
    /// The request sends only a Point value; the reply returns the whole TimeMachineDataRecord with
    /// the character and defense quests.
    /// </summary>
    public class AdminTimeMachineReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public DefenseQuestDataRecord[] DefenseQuestDataRecords { get; set; }
        public TimeMachineDataRecord TimeMachineDataRecord { get; set; }
    }

    /// <summary>
    /// CharacterBehaviorStartReply through CharacterDeleteReply, GuildMemberLeaveReply and
    /// PlayEndReply all return just one CharacterDataRecord.
    /// </summary>
    public class CharacterBehaviorStartReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
    }

    public class CharacterBehaviorSyncerReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
    }

    public class CharacterChoiceReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
    }

    /// <summary>
    /// Delete still returns a CharacterDataRecord struct, which is never null; one left unassigned
    /// shows up as default values instead.
    /// </summary>
    public class CharacterDeleteReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
    }

    /// <summary>
    /// Returns an array of characters, unlike the single record in the replies above; null if no
    /// array was set.
    /// </summary>
    public class CharacterSearchReply : ReplyPacket
    {
        public CharacterDataRecord[] CharacterDataRecords { get; set; }
    }

    /// <summary>
    /// Pairs the character with an array of MessageDataRecord, the only reply in this file that
    /// carries messages.
    /// </summary>
    public class ChatReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public MessageDataRecord[] MessageDataRecords { get; set; }
    }

    public class DefenseQuestDoneReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public DefenseQuestDataRecord[] DefenseQuestDataRecords { get; set; }
        public RecipeDataRecord[] RecipeDataRecords { get; set; }
        public ServantDataRecord[] ServantDataRecords { get; set; }
        public StageDataRecord StageDataRecord { get; set; }
    }

    public class DefenseQuestSyncerReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public DefenseQuestDataRecord[] DefenseQuestDataRecords { get; set; }
        public RecipeDataRecord[] RecipeDataRecords { get; set; }
        public ServantDataRecord[] ServantDataRecords { get; set; }
        public StageDataRecord StageDataRecord { get; set; }
    }

    /// <summary>
    /// DeliveryQuestChangeReply and DeliveryQuestDoneReply share one shape, quests plus items;
    /// ExpiredReply and SyncerReply below drop the items.
    /// </summary>
    public class DeliveryQuestChangeReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public DeliveryQuestDataRecord[] DeliveryQuestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
    }

    public class DeliveryQuestDoneReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public DeliveryQuestDataRecord[] DeliveryQuestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
    }

    public class DeliveryQuestExpiredReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public DeliveryQuestDataRecord[] DeliveryQuestDataRecords { get; set; }
    }

    public class DeliveryQuestSyncerReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public DeliveryQuestDataRecord[] DeliveryQuestDataRecords { get; set; }
    }

    /// <summary>
    /// Returns arrays of characters, guilds and guild requests but no CharacterDataRecord or
    /// CharacterInstanceId of its own.
    /// </summary>
    public class GuildDismissReply : ReplyPacket
    {
        public CharacterDataRecord[] CharacterDataRecords { get; set; }
        public GuildDataRecord[] GuildDataRecords { get; set; }
        public GuildRequestDataRecord[] GuildRequestDataRecords { get; set; }
    }

    /// <summary>
    /// Uses a single GuildDataRecord where the dismiss, registration, sign-up and search replies
    /// use arrays of them.
    /// </summary>
    public class GuildInfoUpdaterReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public GuildDataRecord GuildDataRecord { get; set; }
        public GuildRequestDataRecord[] GuildRequestDataRecords { get; set; }
    }

    /// <summary>
    /// Holds both a single CharacterDataRecord and a CharacterDataRecords array; they are separate
    /// properties and either may be set without the other.
    /// </summary>
    public class GuildMemberConfirmReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public CharacterDataRecord[] CharacterDataRecords { get; set; }
        public GuildRequestDataRecord[] GuildRequestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
    }

    /// <summary>
    /// Names one character by CharacterInstanceId and returns a character array and items; the
    /// request sends the same kind of long id.
    /// </summary>
    public class GuildMemberEvictionReply : ReplyPacket
    {
        public CharacterDataRecord[] CharacterDataRecords { get; set; }
        public long CharacterInstanceId { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
    }

    /// <summary>
    /// Same two properties as GuildMemberInvitationCancelReply: an instance id and the guild
    /// request array.
    /// </summary>
    public class GuildMemberInvitationReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public GuildRequestDataRecord[] GuildRequestDataRecords { get; set; }
    }

    /// <summary>
    /// Same three properties as GuildMemberSignUpCancelReply: the character, guild requests and
    /// items.
    /// </summary>
    public class GuildMemberInvitationAcceptanceReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public GuildRequestDataRecord[] GuildRequestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
    }

    public class GuildMemberInvitationCancelReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public GuildRequestDataRecord[] GuildRequestDataRecords { get; set; }
    }

    public class GuildMemberLeaveReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
    }

    /// <summary>
    /// A single GuildDataRecord together with a character array.
    /// </summary>
    public class GuildMemberListUpdaterReply : ReplyPacket
    {
        public CharacterDataRecord[] CharacterDataRecords { get; set; }
        public GuildDataRecord GuildDataRecord { get; set; }
    }

    /// <summary>
    /// Same four properties as GuildRegistrationReply, including an array of GuildDataRecord rather
    /// than one record.
    /// </summary>
    public class GuildMemberSignUpReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public GuildDataRecord[] GuildDataRecords { get; set; }
        public GuildRequestDataRecord[] GuildRequestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
    }

    public class GuildMemberSignUpCancelReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public GuildRequestDataRecord[] GuildRequestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
    }

    public class GuildRegistrationReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public GuildDataRecord[] GuildDataRecords { get; set; }
        public GuildRequestDataRecord[] GuildRequestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
    }

    public class GuildSearchReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public GuildDataRecord[] GuildDataRecords { get; set; }
    }

    /// <summary>
    /// Only the guild record comes back; its request sends a single AutomaticAcceptance flag.
    /// </summary>
    public class GuildSettingsReply : ReplyPacket
    {
        public GuildDataRecord GuildDataRecord { get; set; }
    }

    /// <summary>
    /// Results is a plain string array beside the item records; nothing here ties its entries to
    /// particular items.
    /// </summary>
    public class GuildSuppliesReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public string[] Results { get; set; }
        public StageDataRecord StageDataRecord { get; set; }
    }

    /// <summary>
    /// ItemConvertingReply, ItemGatheringReply and ItemSupplyingReply share this four-property
    /// shape; ItemResearchingReply drops the stage record and ItemSellingReply adds recipes.
    /// </summary>
    public class ItemConvertingReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public DefenseQuestDataRecord[] DefenseQuestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public StageDataRecord StageDataRecord { get; set; }
    }

    /// <summary>
    /// The widest item reply: it adds prices, one RecipeDataRecord and an array of recipe level
    /// records to the shared item shape.
    /// </summary>
    public class ItemForgingReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public DefenseQuestDataRecord[] DefenseQuestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public ItemPriceDataRecord[] ItemPriceDataRecords { get; set; }
        public RecipeDataRecord RecipeDataRecord { get; set; }
        public RecipeLevelDataRecord[] RecipeLevelDataRecords { get; set; }
        public StageDataRecord StageDataRecord { get; set; }
    }

    public class ItemGatheringReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public DefenseQuestDataRecord[] DefenseQuestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public StageDataRecord StageDataRecord { get; set; }
    }

    public class ItemResearchingReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public DefenseQuestDataRecord[] DefenseQuestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
    }

    public class ItemSellingReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public DefenseQuestDataRecord[] DefenseQuestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public RecipeDataRecord[] RecipeDataRecords { get; set; }
        public StageDataRecord StageDataRecord { get; set; }
    }

    public class ItemSupplyingReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public DefenseQuestDataRecord[] DefenseQuestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public StageDataRecord StageDataRecord { get; set; }
    }

    /// <summary>
    /// Carries Platform and Token with the same property names and types the Login request sends,
    /// plus a DateTime BaseTime.
    /// </summary>
    public class LoginReply : ReplyPacket
    {
        public DateTime BaseTime { get; set; }
        public PlatformType Platform { get; set; }
        public string Token { get; set; }
    }

    /// <summary>
    /// The widest reply, fourteen properties: every record kind in this file appears here except
    /// MessageDataRecord, GoodsDataRecord, GameDataRecord and UserDataRecord.
    /// </summary>
    public class MyGameDataReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public DefenseQuestDataRecord[] DefenseQuestDataRecords { get; set; }
        public DeliveryQuestDataRecord[] DeliveryQuestDataRecords { get; set; }
        public GuildDataRecord[] GuildDataRecords { get; set; }
        public GuildRequestDataRecord[] GuildRequestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public ItemPriceDataRecord[] ItemPriceDataRecords { get; set; }
        public RecipeDataRecord[] RecipeDataRecords { get; set; }
        public RecipeLevelDataRecord[] RecipeLevelDataRecords { get; set; }
        public RepairDataRecord[] RepairDataRecords { get; set; }
        public ResearchDataRecord ResearchDataRecord { get; set; }
        public ServantDataRecord[] ServantDataRecords { get; set; }
        public StageDataRecord StageDataRecord { get; set; }
        public TimeMachineDataRecord TimeMachineDataRecord { get; set; }
    }

    /// <summary>
    /// Carries GameDataRecord, GoodsDataRecord and UserDataRecord, none of which MyGameDataReply
    /// has, plus the characters as an array rather than one record.
    /// </summary>
    public class MyUserDataReply : ReplyPacket
    {
        public CharacterDataRecord[] CharacterDataRecords { get; set; }
        public GameDataRecord GameDataRecord { get; set; }
        public GoodsDataRecord[] GoodsDataRecords { get; set; }
        public UserDataRecord UserDataRecord { get; set; }
    }

    /// <summary>
    /// Adds no properties, so the reply consists solely of what ReplyPacket defines.
    /// </summary>
    public class PingReply : ReplyPacket
    {
    }

    public class PlayEndReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
    }

    /// <summary>
    /// RecipeAbilityOpenerReply and RecipeAbilityUpgraderReply match exactly, returning one recipe
    /// record and the items, not the recipe array other recipe replies use.
    /// </summary>
    public class RecipeAbilityOpenerReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public RecipeDataRecord RecipeDataRecord { get; set; }
    }

    public class RecipeAbilityUpgraderReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public RecipeDataRecord RecipeDataRecord { get; set; }
    }

    public class RecipeLearningReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public ItemPriceDataRecord[] ItemPriceDataRecords { get; set; }
        public RecipeDataRecord[] RecipeDataRecords { get; set; }
        public RecipeLevelDataRecord[] RecipeLevelDataRecords { get; set; }
        public StageDataRecord StageDataRecord { get; set; }
    }

    public class RepairDoneReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public DefenseQuestDataRecord[] DefenseQuestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public RepairDataRecord[] RepairDataRecords { get; set; }
        public TimeMachineDataRecord TimeMachineDataRecord { get; set; }
    }

    public class RepairGradeUpReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public RepairDataRecord[] RepairDataRecords { get; set; }
        public TimeMachineDataRecord TimeMachineDataRecord { get; set; }
    }

    /// <summary>
    /// Returns the character with defense quests, items, servants and the stage, the same set as
    /// DefenseQuestDoneReply with items in place of recipes.
    /// </summary>
    public class ResurrectionReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public DefenseQuestDataRecord[] DefenseQuestDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public ServantDataRecord[] ServantDataRecords { get; set; }
        public StageDataRecord StageDataRecord { get; set; }
    }

    /// <summary>
    /// ServantExchangerReply, ServantPauseReply and ServantSyncerReply share this pair of id and
    /// servant array; ServantTickReply adds items.
    /// </summary>
    public class ServantExchangerReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public ServantDataRecord[] ServantDataRecords { get; set; }
    }

    /// <summary>
    /// The only servant reply naming the character by a full CharacterDataRecord instead of
    /// CharacterInstanceId.
    /// </summary>
    public class ServantHiringReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public ServantDataRecord[] ServantDataRecords { get; set; }
    }

    public class ServantPauseReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public ServantDataRecord[] ServantDataRecords { get; set; }
    }

    public class ServantSyncerReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public ServantDataRecord[] ServantDataRecords { get; set; }
    }

    public class ServantTickReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public ServantDataRecord[] ServantDataRecords { get; set; }
    }

    /// <summary>
    /// SlotOpenReply and SlotUpgradeReply match: items plus the one ResearchDataRecord, answering
    /// requests that each send an Id and Role.
    /// </summary>
    public class SlotOpenReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public ResearchDataRecord ResearchDataRecord { get; set; }
    }

    public class SlotUpgradeReply : ReplyPacket
    {
        public long CharacterInstanceId { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
        public ResearchDataRecord ResearchDataRecord { get; set; }
    }

    /// <summary>
    /// Returns the character, goods records and items; GoodsDataRecord otherwise appears only in
    /// MyUserDataReply.
    /// </summary>
    public class StoreBuyingReply : ReplyPacket
    {
        public CharacterDataRecord CharacterDataRecord { get; set; }
        public GoodsDataRecord[] GoodsDataRecords { get; set; }
        public ItemDataRecord[] ItemDataRecords { get; set; }
    }
}
