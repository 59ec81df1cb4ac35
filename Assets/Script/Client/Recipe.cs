using Assets.Script.Packets;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Script.Client
{
    /// <summary>
    /// One recipe of a character. Values named Current* are for the level being viewed
    /// (CurrentLevel, 1 to Record.Level); the others are for the reached level.
    /// </summary>
    public class Recipe
    {
        bool _active;
        int _currentLevel;
        Character _owner;
        RecipeDataRecord _record;
        RecipeServantCenter _servantCenter;

        public Recipe(Character owner, RecipeDataRecord record)
        {
            _currentLevel = record.Level;
            _owner = owner;
            _record = record;
            _servantCenter = new RecipeServantCenter(this);
        }

        public event Action<Recipe> OnActiveRecipeChanged;

        public event Action<Recipe> OnRecordChanged;

        int GetDurability(int level)
        {
            return _owner.RecipeLevelCenter.FindByKeyLevel(_record.Key, level)?.Record.Durability ?? 0;
        }

        string GetFullName(int level)
        {
            // The same "+N name" form as talents: the level shows from 2 up.
            return level > 1 ? string.Format("+{0} {1}", level, DisplayName) : DisplayName;
        }

        int GetManufacturingLeadTime(int level)
        {
            return _owner.RecipeLevelCenter.FindByKeyLevel(_record.Key, level)?.Record.ManufacturingLeadTimeMilliseconds ?? 0;
        }

        long GetPriceAsGold(int level)
        {
            return _owner.ItemPriceCenter.FindByKeyLevel(_record.ResultItemKey, level)?.Record.PriceAsGold ?? 0;
        }

        /// <summary>
        /// The recipe shown in the workshop; activating it shows the reached level first.
        /// </summary>
        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                if (value == _active)
                    return;
                _active = value;
                if (value)
                    _currentLevel = _record.Level;
                OnActiveRecipeChanged?.Invoke(this);
            }
        }

        public string CurrentDurabilityString => GetDurability(_currentLevel).ToString("N0");

        public string CurrentFullName => GetFullName(_currentLevel);

        public int CurrentLevel
        {
            get
            {
                return _currentLevel;
            }
            set
            {
                if (value == _currentLevel)
                    return;
                _currentLevel = value;
                OnActiveRecipeChanged?.Invoke(this);
            }
        }

        public string CurrentManufacturingLeadTimeString =>
            TimeSpan.FromMilliseconds(GetManufacturingLeadTime(_currentLevel)).ToString("mm\\:ss");

        public string CurrentPriceString => GetPriceAsGold(_currentLevel).ToString("N0");

        /// <summary>
        /// Owned quantity of the result item at the viewed level.
        /// </summary>
        public long CurrentResultItemQuantity => _owner.ItemCenter.FindByKeyLevel(_record.ResultItemKey, _currentLevel)?.Quantity ?? 0;

        public float DemandFillRate => _record.MaxDemand > 0 ? Mathf.Clamp01((float)_record.Demand / _record.MaxDemand) : 0.0f;

        public string DemandString => string.Format("{0:N0}/{1:N0}", _record.Demand, _record.MaxDemand);

        public string DisplayName => LocaleStringManager.Table[_record.DisplayName];

        public int Durability => GetDurability(_record.Level);

        public bool Forgeable => _record.Learned && _record.Materials.All(t => _owner.ItemCenter.Has(t));

        public string FullName => GetFullName(_record.Level);

        /// <summary>
        /// Milliseconds one forging takes at the reached level.
        /// </summary>
        public int MaxManufacturingLeadTime => GetManufacturingLeadTime(_record.Level);

        public Character Owner => _owner;

        public long PriceAsGold => GetPriceAsGold(_record.Level);

        public RecipeDataRecord Record
        {
            get
            {
                return _record;
            }
            set
            {
                bool changed = value != _record;
                // A view of the reached level keeps following it when the level changes.
                bool following = _currentLevel == _record.Level;
                _record = value;
                if (changed)
                    OnRecordChanged?.Invoke(this);
                if (following)
                    CurrentLevel = _record.Level;
            }
        }

        /// <summary>
        /// The owner's stacks of the result item, every level.
        /// </summary>
        public IEnumerable<Item> ResultItems => _owner.ItemCenter.FindByKeyOverLevel(_record.ResultItemKey, 0);

        public long ResultItemQuantity => ResultItems.Sum(t => t.Quantity);

        public RecipeServantCenter ServantCenter => _servantCenter;
    }
}
