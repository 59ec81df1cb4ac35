/*
 * Holds one character's price record and raises OnRecordChanged only when the Record setter
 * receives a record that differs from the current one.
 */
using Assets.Script.Packets;
using System;

namespace Assets.Script.Client
{
    /// <summary>
    /// The selling price of one item key at one level, for one character.
    /// </summary>
    public class ItemPrice
    {
        Character _owner;
        ItemPriceDataRecord _record;

        public ItemPrice(Character owner, ItemPriceDataRecord record)
        {
            _owner = owner;
            _record = record;
        }

        public event Action<ItemPrice> OnRecordChanged;

        public Character Owner => _owner;

        public ItemPriceDataRecord Record
        {
            get
            {
                return _record;
            }
            set
            {
                // The test uses != as defined for the record type; an equal record is still stored
                // but raises nothing.
                bool changed = value != _record;
                _record = value;
                if (changed)
                    OnRecordChanged?.Invoke(this);
            }
        }
    }
}
