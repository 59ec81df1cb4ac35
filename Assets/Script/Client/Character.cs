/*
 * Client-side model of one character. It wraps the latest CharacterDataRecord and owns a fixed set
 * of helper centers and command objects, each built with a back-reference to this character.
 * Replacing the record through Record keeps the same helper instances and raises OnRecordChanged
 * when the new value differs. Favorite-recipe and tutorial flags live in Configuration, keyed by
 * the record's InstanceId. Several properties turn record fields into display strings.
 */
using Assets.Script.Core;
using Assets.Script.DataType;
using Assets.Script.Packets;
using System;

namespace Assets.Script.Client
{
    public class Character
    {
        /// <summary>
        /// _owner and _record are assigned after most helpers are constructed, so during those
        /// constructors this character's Owner and Record are still null.
        /// </summary>
        public Character(User owner, CharacterDataRecord record, IReporter reporter)
        {
            _action = new CharacterAction(this, reporter);
            _adminCommand = new CharacterAdminCommand(this);
            _command = new CharacterCommand(this);
            _defenseQuestCenter = new CharacterDefenseQuestCenter(this);
            _deliveryQuestCenter = new CharacterDeliveryQuestCenter(this);
            _guildCenter = new CharacterGuildCenter(this);
            _guildRequestCenter = new CharacterGuildRequestCenter(this);
            _itemCenter = new CharacterItemCenter(this);
            _itemPriceCenter = new CharacterItemPriceCenter(this);
            _owner = owner;
            _profile = new CharacterProfile(this);
            _recipeCenter = new CharacterRecipeCenter(this);
            _recipeLevelCenter = new CharacterRecipeLevelCenter(this);
            _record = record;
            _repairCenter = new CharacterRepairCenter(this);
            _researchCenter = new CharacterResearchCenter(this);
            _servantCenter = new CharacterServantCenter(this);
            _stageCenter = new CharacterStageCenter(this);
            _timeMachineCenter = new CharacterTimeMachineCenter(this);
        }

        public void ClearBehavior()
        {
            // Changes the current record in place, so OnRecordChanged is not raised.
            _record.CurrentBehavior = CharacterBehaviorType.Stop;
        }

        public void ClearGuild()
        {
            // Also an in-place record change that raises no event.
            _record.GuildInstanceId = 0;
        }

        public bool GetFavoriteRecipeFlag(Recipe recipe)
        {
            return Configuration.GetFavoriteRecipeFlag(_record.InstanceId, recipe.Record.Key);
        }

        public bool IsTutorialClear(string name)
        {
            // A character created under a different client version counts every tutorial as
            // cleared. Stored per-character flags are consulted only for characters created by
            // this client version.
            if (_record.CreatedClientVersion != Configuration.ClientVersion)
                return true;
            return Configuration.IsTutorialClear(_record.InstanceId, name);
        }

        public void SetFavoriteRecipeFlag(Recipe recipe, bool value)
        {
            Configuration.SetFavoriteRecipeFlag(_record.InstanceId, recipe.Record.Key, value);
        }

        public event Action<Character> OnRecordChanged;

        private CharacterAction _action;
        public CharacterAction Action => _action;

        private CharacterAdminCommand _adminCommand;
        public CharacterAdminCommand AdminCommand => _adminCommand;

        private CharacterCommand _command;
        public CharacterCommand Command => _command;

        private CharacterDefenseQuestCenter _defenseQuestCenter;
        public CharacterDefenseQuestCenter DefenseQuestCenter => _defenseQuestCenter;

        private CharacterDeliveryQuestCenter _deliveryQuestCenter;
        public CharacterDeliveryQuestCenter DeliveryQuestCenter => _deliveryQuestCenter;

        public string FullName => _record.NameWithTag;

        private CharacterGuildCenter _guildCenter;
        public CharacterGuildCenter GuildCenter => _guildCenter;

        public string GuildRegistrationCostString
        {
            get
            {
                // A zero or negative cost shows the localized free label; otherwise the cost gets
                // grouped digits, so 12345 shows as "12,345" in a comma-grouping culture.
                if (_record.GuildRegistrationCostAsGold <= 0)
                    return LocaleStringManager.Table["$c_costfree"];
                return _record.GuildRegistrationCostAsGold.ToString("N0");
            }
        }

        private CharacterGuildRequestCenter _guildRequestCenter;
        public CharacterGuildRequestCenter GuildRequestCenter => _guildRequestCenter;

        private CharacterItemCenter _itemCenter;
        public CharacterItemCenter ItemCenter => _itemCenter;

        private CharacterItemPriceCenter _itemPriceCenter;
        public CharacterItemPriceCenter ItemPriceCenter => _itemPriceCenter;

        /// <summary>
        /// True only for the character whose InstanceId equals CharacterManager.MyId.
        /// </summary>
        public bool Mine => _record.InstanceId == CharacterManager.MyId;

        private User _owner;
        public User Owner => _owner;

        private readonly CharacterProfile _profile;
        public CharacterProfile Profile => _profile;

        private CharacterRecipeCenter _recipeCenter;
        public CharacterRecipeCenter RecipeCenter => _recipeCenter;

        private CharacterRecipeLevelCenter _recipeLevelCenter;
        public CharacterRecipeLevelCenter RecipeLevelCenter => _recipeLevelCenter;

        private CharacterDataRecord _record;

        public CharacterDataRecord Record
        {
            get { return _record; }
            set
            {
                // The change is judged before assignment, and the event fires after the new record
                // is stored, so handlers read the new values. Assigning an equal record stores it
                // silently.
                var changed = value != _record;

                _record = value;

                if (changed)
                    OnRecordChanged?.Invoke(this);
            }
        }

        private CharacterRepairCenter _repairCenter;
        public CharacterRepairCenter RepairCenter => _repairCenter;

        private CharacterResearchCenter _researchCenter;
        public CharacterResearchCenter ResearchCenter => _researchCenter;

        public string ResurrectionCostString
        {
            get
            {
                // Same rule as the guild registration cost, applied to the cash resurrection cost.
                if (_record.ResurrectionCostAsCash <= 0)
                    return LocaleStringManager.Table["$c_costfree"];
                return _record.ResurrectionCostAsCash.ToString("N0");
            }
        }

        private CharacterServantCenter _servantCenter;
        public CharacterServantCenter ServantCenter => _servantCenter;

        private CharacterStageCenter _stageCenter;
        public CharacterStageCenter StageCenter => _stageCenter;

        public string StatusString
        {
            get
            {
                // Online and Alive combine into one of four fixed labels, and dead characters get
                // a parenthesized suffix on the matching online or offline label.
                if (_record.Online)
                {
                    if (_record.Alive)
                        return $"접속 중";
                    return $"접속 중 (죽음)";
                }
                else
                {
                    if (_record.Alive)
                        return $"접속하지 않음";
                    return $"접속하지 않음 (죽음)";
                }
            }
        }

        private CharacterTimeMachineCenter _timeMachineCenter;
        public CharacterTimeMachineCenter TimeMachineCenter => _timeMachineCenter;
    }
}
