// Stand-in for the game's server: the workshop and warehouse requests (behaviours and their cycles, recipes).
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.DataType;
using Assets.Script.Packets;

namespace GameServer
{
    public partial class World
    {
        // The recipe or item key of each hero's running behaviour.
        readonly Dictionary<Hero, string> _behaviorKeys = new Dictionary<Hero, string>();

        string BehaviorKey => _behaviorKeys.TryGetValue(_me, out var key) ? key : null;

        ReplyPacket OnCharacterBehaviorStart(CharacterBehaviorStart p)
        {
            if (p.Behavior == CharacterBehaviorType.Rest)
            {
                Rest();
            }
            else
            {
                _me.Record.CurrentBehavior = p.Behavior;
                _behaviorKeys[_me] = p.Key;
                ScheduleCycle();
            }
            return new CharacterBehaviorStartReply { CharacterDataRecord = _me.Record };
        }

        void Rest()
        {
            _me.Record.CurrentBehavior = CharacterBehaviorType.Rest;
            _behaviorKeys.Remove(_me);
        }

        /// <summary>
        /// Sets the end of the running behaviour's next cycle: a forging takes the recipe level's
        /// lead time, a research the game's research time, anything else a few seconds.
        /// </summary>
        void ScheduleCycle()
        {
            var milliseconds = 3000;
            if (_me.Record.CurrentBehavior == CharacterBehaviorType.Forge)
            {
                var recipe = _me.Recipes.First(t => t.Key == BehaviorKey);
                milliseconds = _me.RecipeLevels.First(t => t.Key == recipe.Key && t.Level == recipe.Level).ManufacturingLeadTimeMilliseconds;
            }
            else if (_me.Record.CurrentBehavior == CharacterBehaviorType.Research)
            {
                milliseconds = GameData.ResearchTimeSeconds * 1000;
            }
            _me.Record.CurrentBehaviorTime = DateTime.UtcNow.AddMilliseconds(milliseconds);
        }

        /// <summary>
        /// Ends a cycle of the behaviour: if it is the one running and pay takes the cost, give hands
        /// out the result and the next cycle is scheduled; otherwise the hero rests. Whether a further
        /// cycle can run is for the client to see: it then asks to rest, releasing its locks.
        /// </summary>
        bool Cycle(CharacterBehaviorType behavior, Func<bool> pay, Action give)
        {
            if (_me.Record.CurrentBehavior != behavior || !pay())
            {
                Rest();
                return false;
            }
            give();
            ScheduleCycle();
            return true;
        }

        /// <summary>
        /// Takes the quantity from the first stack of the key holding that many; its level, or 0
        /// when none does.
        /// </summary>
        int Take(string key, long quantity)
        {
            var level = 0;
            Edit(_me.Items, t => t.Key == key && t.Quantity >= quantity, (ref ItemDataRecord t) =>
            {
                t.Quantity -= quantity;
                level = t.Level;
            });
            return level;
        }

        /// <summary>
        /// Adds to the first stack of the role, such as gold.
        /// </summary>
        void Earn(ItemRoleType role, long quantity)
        {
            Edit(_me.Items, t => t.Roles.Contains(role), (ref ItemDataRecord t) => t.Quantity += quantity);
        }

        ReplyPacket OnItemForging(ItemForging p)
        {
            var recipe = _me.Recipes.FirstOrDefault(t => t.Key == BehaviorKey);
            Cycle(CharacterBehaviorType.Forge,
                () => recipe.Materials.All(t => Has(t.ItemRole, t.Quantity)) && recipe.Materials.All(t => Pay(t.ItemRole, t.Quantity)),
                () =>
                {
                    Give(recipe.ResultItemKey, recipe.Level, 1);
                    Edit(_me.Recipes, t => t.Key == recipe.Key, (ref RecipeDataRecord t) => t.Exp++);
                });
            return new ItemForgingReply
            {
                CharacterDataRecord = _me.Record,
                DefenseQuestDataRecords = _me.DefenseQuests.ToArray(),
                ItemDataRecords = _me.Items.ToArray(),
                ItemPriceDataRecords = _me.ItemPrices.ToArray(),
                RecipeDataRecord = _me.Recipes.FirstOrDefault(t => t.Key == recipe.Key),
                RecipeLevelDataRecords = _me.RecipeLevels.ToArray(),
                StageDataRecord = _me.Stage
            };
        }

        ReplyPacket OnItemSelling(ItemSelling p)
        {
            var key = BehaviorKey;
            var level = 0;
            // A sale takes one unit of demand from the recipe making the item.
            Cycle(CharacterBehaviorType.Sell, () => (level = Take(key, 1)) > 0, () =>
            {
                Earn(ItemRoleType.Gold, _me.ItemPrices.FirstOrDefault(t => t.Key == key && t.Level == level).PriceAsGold);
                Edit(_me.Recipes, t => t.ResultItemKey == key, (ref RecipeDataRecord t) => t.Demand = Math.Max(t.Demand - 1, 0));
            });
            return new ItemSellingReply
            {
                CharacterDataRecord = _me.Record,
                DefenseQuestDataRecords = _me.DefenseQuests.ToArray(),
                ItemDataRecords = _me.Items.ToArray(),
                RecipeDataRecords = _me.Recipes.ToArray(),
                StageDataRecord = _me.Stage
            };
        }

        ReplyPacket OnItemSupplying(ItemSupplying p)
        {
            var key = BehaviorKey;
            var level = 0;
            // The stage gains the durability of the recipe level that made the item, up to its maximum.
            Cycle(CharacterBehaviorType.Supply,
                () => _me.Stage.Durability < _me.Stage.MaxDurability && (level = Take(key, 1)) > 0,
                () =>
                {
                    var recipe = _me.Recipes.First(t => t.ResultItemKey == key);
                    _me.Stage.Durability = Math.Min(_me.Stage.MaxDurability,
                        _me.Stage.Durability + _me.RecipeLevels.First(t => t.Key == recipe.Key && t.Level == level).Durability);
                });
            return new ItemSupplyingReply
            {
                CharacterDataRecord = _me.Record,
                DefenseQuestDataRecords = _me.DefenseQuests.ToArray(),
                ItemDataRecords = _me.Items.ToArray(),
                StageDataRecord = _me.Stage
            };
        }

        ReplyPacket OnItemGathering(ItemGathering p)
        {
            var key = BehaviorKey;
            Cycle(CharacterBehaviorType.Gather, () => true, () => Give(key, 1, 1));
            return new ItemGatheringReply
            {
                CharacterDataRecord = _me.Record,
                DefenseQuestDataRecords = _me.DefenseQuests.ToArray(),
                ItemDataRecords = _me.Items.ToArray(),
                StageDataRecord = _me.Stage
            };
        }

        ReplyPacket OnItemConverting(ItemConverting p)
        {
            var key = BehaviorKey;
            // A resource is converted into gold, the stage's result quantity a time.
            Cycle(CharacterBehaviorType.Convert,
                () => Has(ItemRoleType.ResearchPoint, GameData.ConvertCostAsRPoint) && Take(key, GameData.ConvertUnit) > 0 &&
                      Pay(ItemRoleType.ResearchPoint, GameData.ConvertCostAsRPoint),
                () => Earn(ItemRoleType.Gold, _me.Stage.ConvertResultQuantity));
            return new ItemConvertingReply
            {
                CharacterDataRecord = _me.Record,
                DefenseQuestDataRecords = _me.DefenseQuests.ToArray(),
                ItemDataRecords = _me.Items.ToArray(),
                StageDataRecord = _me.Stage
            };
        }

        ReplyPacket OnRecipeLearning(RecipeLearning p)
        {
            if (!_me.Recipes.Exists(t => t.Key == p.Key && !t.Learned) || !Pay(ItemRoleType.ResearchPoint, _me.Stage.RecipePriceAsRPoint))
                return null;
            Edit(_me.Recipes, t => t.Key == p.Key, (ref RecipeDataRecord t) => t.Learned = true);
            return new RecipeLearningReply
            {
                CharacterInstanceId = _me.Record.InstanceId,
                ItemDataRecords = _me.Items.ToArray(),
                ItemPriceDataRecords = _me.ItemPrices.ToArray(),
                RecipeDataRecords = _me.Recipes.ToArray(),
                RecipeLevelDataRecords = _me.RecipeLevels.ToArray(),
                StageDataRecord = _me.Stage
            };
        }

        ReplyPacket OnRecipeAbilityOpener(RecipeAbilityOpener p)
        {
            var slots = new[] { p.ExtraServantSlot1, p.ExtraServantSlot2, p.ExtraServantSlot3, p.ExtraServantSlot4, p.ExtraServantSlot5, p.ExtraServantSlot6, p.ExtraServantSlot7 };
            // Extra slot N costs entry N of the open costs, as the client's cost labels show.
            var cost = Enumerable.Range(0, slots.Length).Where(i => slots[i]).Sum(i => (long)GameData.ServantSlotOpenCostsAsGold[i + 1]);
            if (!Pay(ItemRoleType.Gold, cost))
                return null;
            Edit(_me.Recipes, t => t.Key == p.Key, (ref RecipeDataRecord t) =>
            {
                t.ExtraServantSlot1 |= p.ExtraServantSlot1;
                t.ExtraServantSlot2 |= p.ExtraServantSlot2;
                t.ExtraServantSlot3 |= p.ExtraServantSlot3;
                t.ExtraServantSlot4 |= p.ExtraServantSlot4;
                t.ExtraServantSlot5 |= p.ExtraServantSlot5;
                t.ExtraServantSlot6 |= p.ExtraServantSlot6;
                t.ExtraServantSlot7 |= p.ExtraServantSlot7;
            });
            return new RecipeAbilityOpenerReply
            {
                CharacterInstanceId = _me.Record.InstanceId,
                ItemDataRecords = _me.Items.ToArray(),
                RecipeDataRecord = _me.Recipes.First(t => t.Key == p.Key)
            };
        }

        ReplyPacket OnRecipeAbilityUpgrader(RecipeAbilityUpgrader p)
        {
            // Slot numbers are one-based; the levels array is the stored record's own.
            var recipe = _me.Recipes.First(t => t.Key == p.Key);
            var level = recipe.ServantSlotLevels[p.SlotNumber - 1];
            if (level >= GameData.MaxSlotUpgradeLevel || !Pay(ItemRoleType.ResearchPoint, GameData.ServantSlotUpgradeCostsAsRPoint[level - 1]))
                return null;
            recipe.ServantSlotLevels[p.SlotNumber - 1]++;
            return new RecipeAbilityUpgraderReply
            {
                CharacterInstanceId = _me.Record.InstanceId,
                ItemDataRecords = _me.Items.ToArray(),
                RecipeDataRecord = recipe
            };
        }
    }
}
