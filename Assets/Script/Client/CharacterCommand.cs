/*
 * Collects one character's pending client requests in fields set through write-only properties and
 * Add methods, then turns them into outgoing packets in one pass. BuildPackets checks every
 * pending field in a fixed order, yields a packet for each one that is set, and puts the field
 * back to its idle value, so each setting is sent at most once. Most packets go out only while the
 * owner's record is alive, but the field is reset either way, so requests raised while dead are
 * dropped. Callers set fields between builds and must enumerate the whole sequence for every sent
 * request to be reset.
 */
using Assets.Script.DataType;
using Assets.Script.Packets;
using System;
using System.Collections.Generic;
namespace Assets.Script.Client
{
    /// <summary>
    /// Each field's idle value also means "nothing pending": false, null, an empty string, 0L for
    /// instance ids, -1 for search positions and ResearchIdType.Alchemy for the slot research ids.
    /// Any other value marks a request that BuildPackets will send and then reset.
    /// </summary>
    public class CharacterCommand
    {
        /// <summary>
        /// Null means no pending value, and the setter cannot store null, so only BuildPackets puts
        /// it back to null.
        /// </summary>
        private ContentType? _adRewardContent;
        private bool _characterBehaviorSync;
        private string _characterSearchName;
        /// <summary>
        /// -1 means no search is pending. Position 0 is a real position and does start a search.
        /// </summary>
        private int _characterSearchPosition;
        private string _chatMessage;
        private bool _defenseQuestDone;
        private bool _defenseQuestSync;
        private bool _deliveryQuestChange;
        /// <summary>
        /// Readonly reference. AddDeliveryQuest fills the list without duplicates, and BuildPackets
        /// copies it into one DeliveryQuestDone packet and then clears it for reuse.
        /// </summary>
        private readonly List<long> _deliveryQuests;
        private bool _deliveryQuestSync;
        /// <summary>
        /// Filled by AddExpiredDeliveryQuest and sent as one DeliveryQuestExpired batch, handled
        /// the same way as _deliveryQuests.
        /// </summary>
        private readonly List<long> _expiredDeliveryQuests;
        private bool _guildDismiss;
        private bool _guildInfoUpdate;
        private long _guildMemberEvictionCharacterInstanceId;
        /// <summary>
        /// Sent only together with a positive _guildMemberInvitationAcceptanceGuildInstanceId. Set
        /// on its own it starts nothing and stays as it is until that id is sent.
        /// </summary>
        private bool _guildMemberInvitationAcceptanceApproval;
        private long _guildMemberInvitationAcceptanceGuildInstanceId;
        private long _guildMemberInvitationCancelCharacterInstanceId;
        private long _guildMemberInvitationCharacterInstanceId;
        private bool _guildMemberLeave;
        private bool _guildMemberListUpdate;
        /// <summary>
        /// Holds the guild instance id to sign up to. Only values above zero produce a packet.
        /// </summary>
        private long _guildMemberSignUp;
        private long _guildMemberSignUpAcceptCharacterInstanceId;
        /// <summary>
        /// Holds the guild instance id whose sign-up is cancelled. Only values above zero are sent.
        /// </summary>
        private long _guildMemberSignUpCancel;
        private long _guildMemberSignUpRejectCharacterInstanceId;
        private string _guildRegistrationName;
        private string _guildSearchName;
        private int _guildSearchPosition;
        /// <summary>
        /// Three states: null means no change is pending, and true or false is sent as the new
        /// automatic acceptance setting.
        /// </summary>
        private bool? _guildSettingsAutomaticAcceptance;
        private bool _guildSupplies;
        private bool _itemConverting;
        private bool _itemForging;
        private bool _itemGathering;
        private bool _itemResearching;
        private bool _itemSelling;
        private bool _itemSupplying;
        /// <summary>
        /// Read only for Record.Alive, which gates most blocks in BuildPackets and reverses the
        /// gate for resurrection.
        /// </summary>
        private readonly Character _owner;
        private bool _playEnd;
        /// <summary>
        /// The seven slot flags and _recipeExtraServantSlotRole travel only inside a
        /// RecipeAbilityOpener. They are sent once _recipeKeyForAbility holds non-whitespace text,
        /// and until then they stay pending.
        /// </summary>
        private bool _recipeExtraServantSlot1Open;
        private bool _recipeExtraServantSlot2Open;
        private bool _recipeExtraServantSlot3Open;
        private bool _recipeExtraServantSlot4Open;
        private bool _recipeExtraServantSlot5Open;
        private bool _recipeExtraServantSlot6Open;
        private bool _recipeExtraServantSlot7Open;
        private ItemRoleType _recipeExtraServantSlotRole;
        /// <summary>
        /// Learned with the Alchemy role. _recipeLearningKey2 is learned with the Smithery role.
        /// </summary>
        private string _recipeLearningKey;
        private string _recipeLearningKey2;
        /// <summary>
        /// Gates the opener packet and is checked with IsNullOrWhiteSpace, unlike the learning
        /// keys.
        /// </summary>
        private string _recipeKeyForAbility;
        /// <summary>
        /// Upgrade keys for the Alchemy role and, in _recipeKeyForAbilityUpgrade2, the Smithery
        /// role. Both read the same _recipeSlotNumber.
        /// </summary>
        private string _recipeKeyForAbilityUpgrade;
        private string _recipeKeyForAbilityUpgrade2;
        /// <summary>
        /// Shared by both upgrade requests and reset to 0 after each one is handled, so only the
        /// first upgrade built in a pass sees the set value.
        /// </summary>
        private int _recipeSlotNumber;
        /// <summary>
        /// Instance ids added by AddRepairDone and sent as one RepairDone batch whatever the
        /// owner's state.
        /// </summary>
        private readonly List<long> _repairDoneIds;
        private bool _repairGradeUp;
        /// <summary>
        /// Null means no behavior start is pending. _requestKey is sent only alongside a value
        /// here.
        /// </summary>
        private CharacterBehaviorType? _requestBehavior;
        private string _requestKey;
        private bool _resurrection;
        private long _servantExchangerInstanceId;
        private string _servantExchangerObjectKey;
        private int _servantExchangerSlotNumber;
        private string _servantHireKey;
        private string _servantHireObjectKey;
        private int _servantHireSlotNumber;
        private readonly List<long> _servantInvalids;
        /// <summary>
        /// Null means no pause change is pending. _servantPauseInstanceId is sent with it as
        /// whatever was last set, which is 0 if it was never set.
        /// </summary>
        private bool? _servantPause;
        private long _servantPauseInstanceId;
        /// <summary>
        /// Instance ids added by AddServant and sent as one ServantTick batch. This list is kept
        /// apart from _servantInvalids, which is sent as ServantSyncer.
        /// </summary>
        private readonly List<long> _servants;
        /// <summary>
        /// ResearchIdType.Alchemy is the idle value for this field and the four after it, so a
        /// request carrying that id looks the same as no request and is never sent. _slotOpen,
        /// _slotOpen2 and _slotOpen3 go out with the Alchemy, Engineering and Smithery roles.
        /// </summary>
        private ResearchIdType _slotOpen;
        private ResearchIdType _slotOpen2;
        private ResearchIdType _slotOpen3;
        private ResearchIdType _slotUpgrade;
        private ResearchIdType _slotUpgrade2;
        /// <summary>
        /// Starts every request field at its idle value, so a fresh instance yields no packets. The
        /// owner is stored without a check, so a null owner raises a NullReferenceException the
        /// first time a gated block finds its field set.
        /// </summary>
        public CharacterCommand(Character owner)
        {
            _adRewardContent = null;
            _characterBehaviorSync = false;
            _characterSearchName = string.Empty;
            _characterSearchPosition = -1;
            _chatMessage = string.Empty;
            _defenseQuestDone = false;
            _defenseQuestSync = false;
            _deliveryQuestChange = false;
            _deliveryQuests = new List<long>();
            _deliveryQuestSync = false;
            _expiredDeliveryQuests = new List<long>();
            _guildDismiss = false;
            _guildInfoUpdate = false;
            _guildMemberEvictionCharacterInstanceId = 0L;
            _guildMemberInvitationAcceptanceApproval = false;
            _guildMemberInvitationAcceptanceGuildInstanceId = 0L;
            _guildMemberInvitationCancelCharacterInstanceId = 0L;
            _guildMemberInvitationCharacterInstanceId = 0L;
            _guildMemberLeave = false;
            _guildMemberSignUp = 0L;
            _guildMemberSignUpAcceptCharacterInstanceId = 0L;
            _guildMemberSignUpCancel = 0L;
            _guildMemberSignUpRejectCharacterInstanceId = 0L;
            _guildRegistrationName = string.Empty;
            _guildSearchName = string.Empty;
            _guildSearchPosition = -1;
            _guildSettingsAutomaticAcceptance = null;
            _guildSupplies = false;
            _itemConverting = false;
            _itemForging = false;
            _itemGathering = false;
            _itemResearching = false;
            _itemSelling = false;
            _itemSupplying = false;
            _owner = owner;
            _playEnd = false;
            _recipeExtraServantSlot1Open = false;
            _recipeExtraServantSlot2Open = false;
            _recipeExtraServantSlot3Open = false;
            _recipeExtraServantSlot4Open = false;
            _recipeExtraServantSlot5Open = false;
            _recipeExtraServantSlot6Open = false;
            _recipeExtraServantSlot7Open = false;
            // Alchemy is the idle role, and the opener block restores it after each opener it
            // handles.
            _recipeExtraServantSlotRole = ItemRoleType.Alchemy;
            // The ability keys start as null while the learning keys start as empty strings. Both
            // count as not pending, because the checks use IsNullOrWhiteSpace and IsNullOrEmpty.
            _recipeKeyForAbility = null;
            _recipeKeyForAbilityUpgrade = null;
            _recipeKeyForAbilityUpgrade2 = null;
            _recipeLearningKey = string.Empty;
            _recipeLearningKey2 = string.Empty;
            _recipeSlotNumber = 0;
            _repairDoneIds = new List<long>();
            _repairGradeUp = false;
            _requestBehavior = null;
            _requestKey = string.Empty;
            _resurrection = false;
            _servantExchangerInstanceId = 0L;
            // Null object keys and zero slot numbers are just the idle payload. Only the instance
            // id or the hire key decides whether a packet is sent.
            _servantExchangerObjectKey = null;
            _servantExchangerSlotNumber = 0;
            _servantHireKey = null;
            _servantHireObjectKey = null;
            _servantHireSlotNumber = 0;
            _servantInvalids = new List<long>();
            _servantPause = null;
            _servantPauseInstanceId = 0L;
            _servants = new List<long>();
            _slotOpen = ResearchIdType.Alchemy;
            _slotOpen2 = ResearchIdType.Alchemy;
            _slotOpen3 = ResearchIdType.Alchemy;
            _slotUpgrade = ResearchIdType.Alchemy;
            _slotUpgrade2 = ResearchIdType.Alchemy;
        }
        /// <summary>
        /// Queues a completed delivery quest id. A repeated id is ignored, so each id appears once
        /// per batch in first-added order. Contains scans the list, so each add costs time in
        /// proportion to the number already pending.
        /// </summary>
        public void AddDeliveryQuest(long id)
        {
            if (!_deliveryQuests.Contains(id))
            {
                _deliveryQuests.Add(id);
            }
        }
        /// <summary>
        /// Queues an expired delivery quest id with the same duplicate rule: adding 9 twice before
        /// a build sends 9 once.
        /// </summary>
        public void AddExpiredDeliveryQuest(long id)
        {
            if (!_expiredDeliveryQuests.Contains(id))
            {
                _expiredDeliveryQuests.Add(id);
            }
        }
        /// <summary>
        /// Queues a servant id for ServantSyncer. Duplicates are skipped, and an id may sit in this
        /// list and in _servants at the same time.
        /// </summary>
        public void AddInvalidServant(long id)
        {
            if (!_servantInvalids.Contains(id))
            {
                _servantInvalids.Add(id);
            }
        }
        /// <summary>
        /// Queues a repaired instance id. Repeats within one batch are dropped, but after a build
        /// has cleared the list the same id can be queued again.
        /// </summary>
        public void AddRepairDone(long id)
        {
            if (!_repairDoneIds.Contains(id))
            {
                _repairDoneIds.Add(id);
            }
        }
        /// <summary>
        /// Queues a servant id for the ServantTick batch, skipping ids that are already pending.
        /// </summary>
        public void AddServant(long id)
        {
            if (!_servants.Contains(id))
            {
                _servants.Add(id);
            }
        }
        /// <summary>
        /// Lazy iterator: nothing runs until enumeration starts, and each field is reset only when
        /// the consumer asks for the element after its packet. Stopping early leaves the last
        /// yielded request and all later ones pending, so they are sent again on the next build.
        /// Record.Alive is read again in each block, so a change of life state during enumeration
        /// affects only later blocks. Packets come out in block order, ending with PlayEnd.
        /// </summary>
        public IEnumerable<Packet> BuildPackets()
        {
            if (_adRewardContent.HasValue)
            {
                _adRewardContent = null;
            }
            // This pattern repeats in most blocks below: emit only while alive, then reset in any
            // case, so a request raised while dead is discarded rather than kept for later.
            if (_characterBehaviorSync)
            {
                if (_owner.Record.Alive)
                {
                    yield return new CharacterBehaviorSyncer();
                }
                _characterBehaviorSync = false;
            }
            // A position of 0 or more triggers the search. The name may still be empty and is sent
            // as it is, and both values are reset together.
            if (_characterSearchPosition >= 0)
            {
                if (_owner.Record.Alive)
                {
                    yield return new CharacterSearch
                    {
                        CharacterName = _characterSearchName,
                        Position = _characterSearchPosition
                    };
                }
                _characterSearchName = string.Empty;
                _characterSearchPosition = -1;
            }
            // Chat skips the alive check, so messages go out even while dead. Whitespace-only text
            // passes IsNullOrEmpty and is sent.
            if (!string.IsNullOrEmpty(_chatMessage))
            {
                yield return new Chat
                {
                    Message = _chatMessage
                };
                _chatMessage = string.Empty;
            }
            if (_defenseQuestDone)
            {
                if (_owner.Record.Alive)
                {
                    yield return new DefenseQuestDone();
                }
                _defenseQuestDone = false;
            }
            if (_defenseQuestSync)
            {
                if (_owner.Record.Alive)
                {
                    yield return new DefenseQuestSyncer();
                }
                _defenseQuestSync = false;
            }
            if (_deliveryQuestChange)
            {
                if (_owner.Record.Alive)
                {
                    yield return new DeliveryQuestChange();
                }
                _deliveryQuestChange = false;
            }
            // ToArray copies the ids into the packet before Clear empties the list, so the packet
            // keeps them. For example, adding 5, 7 and 5 gives InstanceIds {5, 7}.
            if (_deliveryQuests.Count > 0)
            {
                if (_owner.Record.Alive)
                {
                    yield return new DeliveryQuestDone
                    {
                        InstanceIds = _deliveryQuests.ToArray()
                    };
                }
                _deliveryQuests.Clear();
            }
            if (_deliveryQuestSync)
            {
                if (_owner.Record.Alive)
                {
                    yield return new DeliveryQuestSyncer();
                }
                _deliveryQuestSync = false;
            }
            if (_expiredDeliveryQuests.Count > 0)
            {
                if (_owner.Record.Alive)
                {
                    yield return new DeliveryQuestExpired
                    {
                        InstanceIds = _expiredDeliveryQuests.ToArray()
                    };
                }
                _expiredDeliveryQuests.Clear();
            }
            if (_guildDismiss)
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildDismiss();
                }
                _guildDismiss = false;
            }
            if (_guildInfoUpdate)
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildInfoUpdater();
                }
                _guildInfoUpdate = false;
            }
            // Only ids above zero are sent. A negative id is neither sent nor reset, so it stays
            // until it is overwritten.
            if (_guildMemberEvictionCharacterInstanceId > 0L)
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildMemberEviction
                    {
                        CharacterInstanceId = _guildMemberEvictionCharacterInstanceId
                    };
                }
                _guildMemberEvictionCharacterInstanceId = 0L;
            }
            // The guild id gates this request, and the approval flag goes with it. For example,
            // guild id 12 with approval true sends {true, 12}, then both fields return to false
            // and 0.
            if (_guildMemberInvitationAcceptanceGuildInstanceId > 0L)
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildMemberInvitationAcceptance
                    {
                        Approval = _guildMemberInvitationAcceptanceApproval,
                        GuildInstanceId = _guildMemberInvitationAcceptanceGuildInstanceId
                    };
                }
                _guildMemberInvitationAcceptanceApproval = false;
                _guildMemberInvitationAcceptanceGuildInstanceId = 0L;
            }
            if (_guildMemberInvitationCancelCharacterInstanceId > 0L)
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildMemberInvitationCancel
                    {
                        CharacterInstanceId = _guildMemberInvitationCancelCharacterInstanceId
                    };
                }
                _guildMemberInvitationCancelCharacterInstanceId = 0L;
            }
            if (_guildMemberInvitationCharacterInstanceId > 0L)
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildMemberInvitation
                    {
                        CharacterInstanceId = _guildMemberInvitationCharacterInstanceId
                    };
                }
                _guildMemberInvitationCharacterInstanceId = 0L;
            }
            if (_guildMemberLeave)
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildMemberLeave();
                }
                _guildMemberLeave = false;
            }
            if (_guildMemberListUpdate)
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildMemberListUpdater();
                }
                _guildMemberListUpdate = false;
            }
            if (_guildMemberSignUp > 0L)
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildMemberSignUp
                    {
                        GuildInstanceId = _guildMemberSignUp
                    };
                }
                _guildMemberSignUp = 0L;
            }
            // Accept and reject both become GuildMemberConfirm and differ only in Approval. If
            // both ids are set, the accept is sent first and the reject follows later in the pass.
            if (_guildMemberSignUpAcceptCharacterInstanceId > 0L)
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildMemberConfirm
                    {
                        Approval = true,
                        CharacterInstanceId = _guildMemberSignUpAcceptCharacterInstanceId
                    };
                }
                _guildMemberSignUpAcceptCharacterInstanceId = 0L;
            }
            if (_guildMemberSignUpCancel > 0L)
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildMemberSignUpCancel
                    {
                        GuildInstanceId = _guildMemberSignUpCancel
                    };
                }
                _guildMemberSignUpCancel = 0L;
            }
            if (_guildMemberSignUpRejectCharacterInstanceId > 0L)
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildMemberConfirm
                    {
                        Approval = false,
                        CharacterInstanceId = _guildMemberSignUpRejectCharacterInstanceId
                    };
                }
                _guildMemberSignUpRejectCharacterInstanceId = 0L;
            }
            // Registration is keyed on a non-empty name alone. A whitespace name passes
            // IsNullOrEmpty and is sent.
            if (!string.IsNullOrEmpty(_guildRegistrationName))
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildRegistration
                    {
                        GuildName = _guildRegistrationName
                    };
                }
                _guildRegistrationName = string.Empty;
            }
            // Same scheme as the character search: position 0 or more sends the name, and both
            // fields are reset together.
            if (_guildSearchPosition >= 0)
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildSearch
                    {
                        GuildName = _guildSearchName,
                        Position = _guildSearchPosition
                    };
                }
                _guildSearchName = string.Empty;
                _guildSearchPosition = -1;
            }
            // The presence of a value, not the value itself, triggers the packet, so a pending
            // false is sent as AutomaticAcceptance false.
            if (_guildSettingsAutomaticAcceptance.HasValue)
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildSettings
                    {
                        AutomaticAcceptance = _guildSettingsAutomaticAcceptance.Value
                    };
                }
                _guildSettingsAutomaticAcceptance = null;
            }
            if (_guildSupplies)
            {
                if (_owner.Record.Alive)
                {
                    yield return new GuildSupplies();
                }
                _guildSupplies = false;
            }
            // Each item request from here to the recipe blocks is a bare flag with no payload,
            // gated on being alive and reset after it is handled.
            if (_itemConverting)
            {
                if (_owner.Record.Alive)
                {
                    yield return new ItemConverting();
                }
                _itemConverting = false;
            }
            if (_itemForging)
            {
                if (_owner.Record.Alive)
                {
                    yield return new ItemForging();
                }
                _itemForging = false;
            }
            if (_itemGathering)
            {
                if (_owner.Record.Alive)
                {
                    yield return new ItemGathering();
                }
                _itemGathering = false;
            }
            if (_itemResearching)
            {
                if (_owner.Record.Alive)
                {
                    yield return new ItemResearching();
                }
                _itemResearching = false;
            }
            if (_itemSelling)
            {
                if (_owner.Record.Alive)
                {
                    yield return new ItemSelling();
                }
                _itemSelling = false;
            }
            if (_itemSupplying)
            {
                if (_owner.Record.Alive)
                {
                    yield return new ItemSupplying();
                }
                _itemSupplying = false;
            }
            // The two learning keys map to fixed roles: the first to Alchemy, the second to
            // Smithery. If both are set, two RecipeLearning packets go out in that order.
            if (!string.IsNullOrEmpty(_recipeLearningKey))
            {
                if (_owner.Record.Alive)
                {
                    yield return new RecipeLearning
                    {
                        Key = _recipeLearningKey,
                        Role = ItemRoleType.Alchemy
                    };
                }
                _recipeLearningKey = string.Empty;
            }
            if (!string.IsNullOrEmpty(_recipeLearningKey2))
            {
                if (_owner.Record.Alive)
                {
                    yield return new RecipeLearning
                    {
                        Key = _recipeLearningKey2,
                        Role = ItemRoleType.Smithery
                    };
                }
                _recipeLearningKey2 = string.Empty;
            }
            // A key of spaces sends nothing and leaves the slot flags and role pending. Once the
            // opener is handled, the seven flags return to false and the role returns to Alchemy.
            if (!string.IsNullOrWhiteSpace(_recipeKeyForAbility))
            {
                if (_owner.Record.Alive)
                {
                    yield return new RecipeAbilityOpener
                    {
                        ExtraServantSlot1 = _recipeExtraServantSlot1Open,
                        ExtraServantSlot2 = _recipeExtraServantSlot2Open,
                        ExtraServantSlot3 = _recipeExtraServantSlot3Open,
                        ExtraServantSlot4 = _recipeExtraServantSlot4Open,
                        ExtraServantSlot5 = _recipeExtraServantSlot5Open,
                        ExtraServantSlot6 = _recipeExtraServantSlot6Open,
                        ExtraServantSlot7 = _recipeExtraServantSlot7Open,
                        Key = _recipeKeyForAbility,
                        Role = _recipeExtraServantSlotRole
                    };
                }
                _recipeExtraServantSlot1Open = false;
                _recipeExtraServantSlot2Open = false;
                _recipeExtraServantSlot3Open = false;
                _recipeExtraServantSlot4Open = false;
                _recipeExtraServantSlot5Open = false;
                _recipeExtraServantSlot6Open = false;
                _recipeExtraServantSlot7Open = false;
                _recipeExtraServantSlotRole = ItemRoleType.Alchemy;
                _recipeKeyForAbility = null;
            }
            // Both upgrade blocks read and then reset the shared slot number. For example, with
            // slot 3 and both keys set, the Alchemy upgrade carries 3 and the Smithery upgrade
            // that follows carries 0.
            if (!string.IsNullOrWhiteSpace(_recipeKeyForAbilityUpgrade))
            {
                if (_owner.Record.Alive)
                {
                    yield return new RecipeAbilityUpgrader
                    {
                        Key = _recipeKeyForAbilityUpgrade,
                        Role = ItemRoleType.Alchemy,
                        SlotNumber = _recipeSlotNumber
                    };
                }
                _recipeKeyForAbilityUpgrade = null;
                _recipeSlotNumber = 0;
            }
            if (!string.IsNullOrWhiteSpace(_recipeKeyForAbilityUpgrade2))
            {
                if (_owner.Record.Alive)
                {
                    yield return new RecipeAbilityUpgrader
                    {
                        Key = _recipeKeyForAbilityUpgrade2,
                        Role = ItemRoleType.Smithery,
                        SlotNumber = _recipeSlotNumber
                    };
                }
                _recipeKeyForAbilityUpgrade2 = null;
                _recipeSlotNumber = 0;
            }
            // Repair packets skip the alive check and are sent in any state, each batch copied
            // before it is cleared.
            if (_repairDoneIds.Count > 0)
            {
                yield return new RepairDone
                {
                    InstanceIds = _repairDoneIds.ToArray()
                };
                _repairDoneIds.Clear();
            }
            if (_repairGradeUp)
            {
                yield return new RepairGradeUp();
                _repairGradeUp = false;
            }
            // The behavior value triggers the start. _requestKey goes along with it and may be
            // empty, and both are reset afterwards.
            if (_requestBehavior.HasValue)
            {
                if (_owner.Record.Alive)
                {
                    yield return new CharacterBehaviorStart
                    {
                        Behavior = _requestBehavior.Value,
                        Key = _requestKey
                    };
                }
                _requestBehavior = null;
                _requestKey = string.Empty;
            }
            // The gate is reversed here: resurrection is sent only while the owner is not alive,
            // and a request made while alive is dropped.
            if (_resurrection)
            {
                if (!_owner.Record.Alive)
                {
                    yield return new Resurrection();
                }
                _resurrection = false;
            }
            // The instance id gates the exchange. The object key and slot number go with it, as
            // null and 0 if they were never set, and all three are reset together.
            if (_servantExchangerInstanceId > 0L)
            {
                if (_owner.Record.Alive)
                {
                    yield return new ServantExchanger
                    {
                        InstanceId = _servantExchangerInstanceId,
                        ObjectKey = _servantExchangerObjectKey,
                        SlotNumber = _servantExchangerSlotNumber
                    };
                }
                _servantExchangerInstanceId = 0L;
                _servantExchangerObjectKey = null;
                _servantExchangerSlotNumber = 0;
            }
            // Here the hire key, not an id, gates the request. A whitespace key sends nothing and
            // leaves the object key and slot number pending.
            if (!string.IsNullOrWhiteSpace(_servantHireKey))
            {
                if (_owner.Record.Alive)
                {
                    yield return new ServantHiring
                    {
                        Key = _servantHireKey,
                        ObjectKey = _servantHireObjectKey,
                        SlotNumber = _servantHireSlotNumber
                    };
                }
                _servantHireKey = null;
                _servantHireObjectKey = null;
                _servantHireSlotNumber = 0;
            }
            // Invalid servants and ticked servants are separate batches. They go out as
            // ServantSyncer and then ServantTick, each copied into its packet and then cleared.
            if (_servantInvalids.Count > 0)
            {
                if (_owner.Record.Alive)
                {
                    yield return new ServantSyncer
                    {
                        InstanceIds = _servantInvalids.ToArray()
                    };
                }
                _servantInvalids.Clear();
            }
            if (_servants.Count > 0)
            {
                if (_owner.Record.Alive)
                {
                    yield return new ServantTick
                    {
                        InstanceIds = _servants.ToArray()
                    };
                }
                _servants.Clear();
            }
            // The presence of a value triggers the packet, so Paused can be false. For example,
            // true with id 0 sends a pause for instance 0 when no id was set.
            if (_servantPause.HasValue)
            {
                if (_owner.Record.Alive)
                {
                    yield return new ServantPause
                    {
                        InstanceId = _servantPauseInstanceId,
                        Paused = _servantPause.Value
                    };
                }
                _servantPause = null;
                _servantPauseInstanceId = 0L;
            }
            // Any research id other than Alchemy triggers the open. _slotOpen uses the Alchemy
            // role, _slotOpen2 Engineering and _slotOpen3 Smithery, and each field is reset to
            // Alchemy afterwards.
            if (_slotOpen != ResearchIdType.Alchemy)
            {
                if (_owner.Record.Alive)
                {
                    yield return new SlotOpen
                    {
                        Id = _slotOpen,
                        Role = ItemRoleType.Alchemy
                    };
                }
                _slotOpen = ResearchIdType.Alchemy;
            }
            if (_slotOpen2 != ResearchIdType.Alchemy)
            {
                if (_owner.Record.Alive)
                {
                    yield return new SlotOpen
                    {
                        Id = _slotOpen2,
                        Role = ItemRoleType.Engineering
                    };
                }
                _slotOpen2 = ResearchIdType.Alchemy;
            }
            if (_slotOpen3 != ResearchIdType.Alchemy)
            {
                if (_owner.Record.Alive)
                {
                    yield return new SlotOpen
                    {
                        Id = _slotOpen3,
                        Role = ItemRoleType.Smithery
                    };
                }
                _slotOpen3 = ResearchIdType.Alchemy;
            }
            // Upgrades use the same scheme, with one field for the Alchemy role and one for
            // Engineering.
            if (_slotUpgrade != ResearchIdType.Alchemy)
            {
                if (_owner.Record.Alive)
                {
                    yield return new SlotUpgrade
                    {
                        Id = _slotUpgrade,
                        Role = ItemRoleType.Alchemy
                    };
                }
                _slotUpgrade = ResearchIdType.Alchemy;
            }
            if (_slotUpgrade2 != ResearchIdType.Alchemy)
            {
                if (_owner.Record.Alive)
                {
                    yield return new SlotUpgrade
                    {
                        Id = _slotUpgrade2,
                        Role = ItemRoleType.Engineering
                    };
                }
                _slotUpgrade2 = ResearchIdType.Alchemy;
            }
            // PlayEnd is the last packet and ignores the alive check, so it comes after every
            // other packet built in the same pass.
            if (_playEnd)
            {
                yield return new PlayEnd();
                _playEnd = false;
            }
        }
        /// <summary>
        /// Yields a fixed set of eleven packet types, each one a type BuildPackets can produce, and
        /// reads no instance state. ItemConverting, ItemResearching, ServantTick and the guild,
        /// recipe and slot packets are not in the set.
        /// </summary>
        public static IEnumerable<Type> GetCancelList()
        {
            yield return typeof(CharacterBehaviorSyncer);
            yield return typeof(DefenseQuestDone);
            yield return typeof(DefenseQuestSyncer);
            yield return typeof(DeliveryQuestDone);
            yield return typeof(DeliveryQuestExpired);
            yield return typeof(DeliveryQuestSyncer);
            yield return typeof(ItemForging);
            yield return typeof(ItemGathering);
            yield return typeof(ItemSelling);
            yield return typeof(ItemSupplying);
            yield return typeof(ServantSyncer);
            yield break;
        }
        /// <summary>
        /// Takes a non-nullable value, so callers can set a pending value but cannot clear it back
        /// to null.
        /// </summary>
        public ContentType AdRewardContent
        {
            set
            {
                _adRewardContent = value;
            }
        }
        /// <summary>
        /// Setting a flag to false before a build withdraws the request. The same holds for the
        /// other flag setters below.
        /// </summary>
        public bool CharacterBehaviorSync
        {
            set
            {
                _characterBehaviorSync = value;
            }
        }
        public string CharacterSearchName
        {
            set
            {
                _characterSearchName = value;
            }
        }
        /// <summary>
        /// Only the position decides whether a search is sent. The name is read in the same block,
        /// so it does not matter which of the two is set first.
        /// </summary>
        public int CharacterSearchPosition
        {
            set
            {
                _characterSearchPosition = value;
            }
        }
        /// <summary>
        /// Stored as given. Null or empty means nothing is sent.
        /// </summary>
        public string ChatMessage
        {
            set
            {
                _chatMessage = value;
            }
        }
        public bool DefenseQuestDone
        {
            set
            {
                _defenseQuestDone = value;
            }
        }
        public bool DefenseQuestSync
        {
            set
            {
                _defenseQuestSync = value;
            }
        }
        public bool DeliveryQuestChange
        {
            set
            {
                _deliveryQuestChange = value;
            }
        }
        public bool DeliveryQuestSync
        {
            set
            {
                _deliveryQuestSync = value;
            }
        }
        public bool GuildDismiss
        {
            set
            {
                _guildDismiss = value;
            }
        }
        public bool GuildInfoUpdate
        {
            set
            {
                _guildInfoUpdate = value;
            }
        }
        public long GuildMemberEvictionCharacterInstanceId
        {
            set
            {
                _guildMemberEvictionCharacterInstanceId = value;
            }
        }
        /// <summary>
        /// Takes effect only when GuildMemberInvitationAcceptanceGuildInstanceId is positive in the
        /// same build.
        /// </summary>
        public bool GuildMemberInvitationAcceptanceApproval
        {
            set
            {
                _guildMemberInvitationAcceptanceApproval = value;
            }
        }
        public long GuildMemberInvitationAcceptanceGuildInstanceId
        {
            set
            {
                _guildMemberInvitationAcceptanceGuildInstanceId = value;
            }
        }
        public long GuildMemberInvitationCancelCharacterInstanceId
        {
            set
            {
                _guildMemberInvitationCancelCharacterInstanceId = value;
            }
        }
        public long GuildMemberInvitationCharacterInstanceId
        {
            set
            {
                _guildMemberInvitationCharacterInstanceId = value;
            }
        }
        public bool GuildMemberLeave
        {
            set
            {
                _guildMemberLeave = value;
            }
        }
        public bool GuildMemberListUpdate
        {
            set
            {
                _guildMemberListUpdate = value;
            }
        }
        /// <summary>
        /// Takes a guild instance id. Values of 0 or less send nothing.
        /// </summary>
        public long GuildMemberSignUp
        {
            set
            {
                _guildMemberSignUp = value;
            }
        }
        public long GuildMemberSignUpAcceptCharacterInstanceId
        {
            set
            {
                _guildMemberSignUpAcceptCharacterInstanceId = value;
            }
        }
        public long GuildMemberSignUpCancel
        {
            set
            {
                _guildMemberSignUpCancel = value;
            }
        }
        public long GuildMemberSignUpRejectCharacterInstanceId
        {
            set
            {
                _guildMemberSignUpRejectCharacterInstanceId = value;
            }
        }
        public string GuildRegistrationName
        {
            set
            {
                _guildRegistrationName = value;
            }
        }
        public string GuildSearchName
        {
            set
            {
                _guildSearchName = value;
            }
        }
        public int GuildSearchPosition
        {
            set
            {
                _guildSearchPosition = value;
            }
        }
        /// <summary>
        /// Nullable, so assigning null withdraws a pending settings change.
        /// </summary>
        public bool? GuildSettingsAutomaticAcceptance
        {
            set
            {
                _guildSettingsAutomaticAcceptance = value;
            }
        }
        public bool GuildSupplies
        {
            set
            {
                _guildSupplies = value;
            }
        }
        public bool ItemConverting
        {
            set
            {
                _itemConverting = value;
            }
        }
        public bool ItemForging
        {
            set
            {
                _itemForging = value;
            }
        }
        public bool ItemGathering
        {
            set
            {
                _itemGathering = value;
            }
        }
        public bool ItemResearching
        {
            set
            {
                _itemResearching = value;
            }
        }
        public bool ItemSelling
        {
            set
            {
                _itemSelling = value;
            }
        }
        public bool ItemSupplying
        {
            set
            {
                _itemSupplying = value;
            }
        }
        public bool PlayEnd
        {
            set
            {
                _playEnd = value;
            }
        }
        /// <summary>
        /// Opener slot flags, sent only once RecipeKeyForAbility holds non-whitespace text.
        /// </summary>
        public bool RecipeExtraServantSlot1Open
        {
            set
            {
                _recipeExtraServantSlot1Open = value;
            }
        }
        public bool RecipeExtraServantSlot2Open
        {
            set
            {
                _recipeExtraServantSlot2Open = value;
            }
        }
        public bool RecipeExtraServantSlot3Open
        {
            set
            {
                _recipeExtraServantSlot3Open = value;
            }
        }
        public bool RecipeExtraServantSlot4Open
        {
            set
            {
                _recipeExtraServantSlot4Open = value;
            }
        }
        public bool RecipeExtraServantSlot5Open
        {
            set
            {
                _recipeExtraServantSlot5Open = value;
            }
        }
        public bool RecipeExtraServantSlot6Open
        {
            set
            {
                _recipeExtraServantSlot6Open = value;
            }
        }
        public bool RecipeExtraServantSlot7Open
        {
            set
            {
                _recipeExtraServantSlot7Open = value;
            }
        }
        /// <summary>
        /// Role sent with the opener. It returns to Alchemy after each opener is handled.
        /// </summary>
        public ItemRoleType RecipeExtraServantSlotRole
        {
            set
            {
                _recipeExtraServantSlotRole = value;
            }
        }
        public string RecipeLearningKey
        {
            set
            {
                _recipeLearningKey = value;
            }
        }
        public string RecipeLearningKey2
        {
            set
            {
                _recipeLearningKey2 = value;
            }
        }
        /// <summary>
        /// Key for RecipeAbilityOpener. Null or whitespace leaves the opener pending with its
        /// flags.
        /// </summary>
        public string RecipeKeyForAbility
        {
            set
            {
                _recipeKeyForAbility = value;
            }
        }
        public string RecipeKeyForAbilityUpgrade
        {
            set
            {
                _recipeKeyForAbilityUpgrade = value;
            }
        }
        public string RecipeKeyForAbilityUpgrade2
        {
            set
            {
                _recipeKeyForAbilityUpgrade2 = value;
            }
        }
        /// <summary>
        /// Read by both upgrade keys and zeroed after the first one handled in a build.
        /// </summary>
        public int RecipeSlotNumber
        {
            set
            {
                _recipeSlotNumber = value;
            }
        }
        public bool RepairGradeUp
        {
            set
            {
                _repairGradeUp = value;
            }
        }
        /// <summary>
        /// Non-nullable setter: a pending behavior can be replaced but not withdrawn before the
        /// build.
        /// </summary>
        public CharacterBehaviorType RequestBehavior
        {
            set
            {
                _requestBehavior = value;
            }
        }
        public string RequestKey
        {
            set
            {
                _requestKey = value;
            }
        }
        /// <summary>
        /// Acted on only while the owner is not alive.
        /// </summary>
        public bool Resurrection
        {
            set
            {
                _resurrection = value;
            }
        }
        /// <summary>
        /// Values above zero trigger the exchange, sent with the object key and slot number.
        /// </summary>
        public long ServantExchangerInstanceId
        {
            set
            {
                _servantExchangerInstanceId = value;
            }
        }
        public string ServantExchangerObjectKey
        {
            set
            {
                _servantExchangerObjectKey = value;
            }
        }
        public int ServantExchangerSlotNumber
        {
            set
            {
                _servantExchangerSlotNumber = value;
            }
        }
        /// <summary>
        /// Gates the hire request. The object key and slot number are sent only with it.
        /// </summary>
        public string ServantHireKey
        {
            set
            {
                _servantHireKey = value;
            }
        }
        public string ServantHireObjectKey
        {
            set
            {
                _servantHireObjectKey = value;
            }
        }
        public int ServantHireSlotNumber
        {
            set
            {
                _servantHireSlotNumber = value;
            }
        }
        /// <summary>
        /// Nullable, so null withdraws a pending pause change.
        /// </summary>
        public bool? ServantPause
        {
            set
            {
                _servantPause = value;
            }
        }
        public long ServantPauseInstanceId
        {
            set
            {
                _servantPauseInstanceId = value;
            }
        }
        /// <summary>
        /// ResearchIdType.Alchemy means no request here. SlotOpen, SlotOpen2 and SlotOpen3 target
        /// the Alchemy, Engineering and Smithery roles.
        /// </summary>
        public ResearchIdType SlotOpen
        {
            set
            {
                _slotOpen = value;
            }
        }
        public ResearchIdType SlotOpen2
        {
            set
            {
                _slotOpen2 = value;
            }
        }
        public ResearchIdType SlotOpen3
        {
            set
            {
                _slotOpen3 = value;
            }
        }
        /// <summary>
        /// Alchemy means no request. SlotUpgrade and SlotUpgrade2 target the Alchemy and
        /// Engineering roles.
        /// </summary>
        public ResearchIdType SlotUpgrade
        {
            set
            {
                _slotUpgrade = value;
            }
        }
        public ResearchIdType SlotUpgrade2
        {
            set
            {
                _slotUpgrade2 = value;
            }
        }
    }
}
