using Assets.Script.DataType;
using Assets.Script.Packets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// One stack of a character's items (one per key and level), with the quantities held back by
    /// running jobs.
    /// </summary>
    public class Item
    {
        List<ItemLocker> _lockers = new List<ItemLocker>();
        Character _owner;
        ItemDataRecord _record;

        public Item(Character owner, ItemDataRecord record)
        {
            _owner = owner;
            _record = record;
        }

        public event Action<Item> OnRecordChanged;

        /// <summary>
        /// Locks of one owner add up, so a job may lock the same stack for several materials.
        /// </summary>
        public void AddLocker(object owner, long quantity)
        {
            _lockers.Add(new ItemLocker(owner, quantity));
            OnRecordChanged?.Invoke(this);
        }

        public void PlayStackSound()
        {
            AudioManager.PlayFx("AudioSource/SlotMove");
        }

        public void RemoveLocker(object owner)
        {
            if (_lockers.RemoveAll(t => t.Owner == owner) > 0)
                OnRecordChanged?.Invoke(this);
        }

        /// <summary>
        /// A resource with one convert unit free and the R-points the conversion costs.
        /// </summary>
        public bool Convertible => Resource && Quantity >= GameDataManager.Record.ConvertUnit &&
            _owner.ItemCenter.HasRPoint(GameDataManager.Record.ConvertCostAsRPoint);

        public string DisplayName => LocaleStringManager.Table[_record.DisplayName];

        /// <summary>
        /// Gathering costs nothing, so every resource can be gathered.
        /// </summary>
        public bool Gatherable => Resource;

        public Character Owner => _owner;

        /// <summary>
        /// Made by one of the owner's recipes.
        /// </summary>
        public bool Product => _owner.RecipeCenter.All.Any(t => t.Record.ResultItemKey == _record.Key);

        /// <summary>
        /// What is free to use: the record's quantity less every lock, never below 0.
        /// </summary>
        public long Quantity => Math.Max(_record.Quantity - _lockers.Sum(t => t.Quantity), 0);

        public ItemDataRecord Record
        {
            get
            {
                return _record;
            }
            set
            {
                bool changed = value != _record;
                _record = value;
                if (changed)
                    OnRecordChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// Neither a product nor money (gold, cash, R-points).
        /// </summary>
        public bool Resource => !Product && !_record.Roles.Any(t =>
            t == ItemRoleType.Gold || t == ItemRoleType.Cash || t == ItemRoleType.ResearchPoint);

        public bool Sellable => Product && Quantity >= 1;

        public bool Suppliable => Product && Quantity >= 1;
    }
}
