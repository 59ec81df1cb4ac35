/*
 * Keeps every item price added through AddNew in one list and re-raises each one's change event
 * with whether its owner is the local player; a new price raises it once at once, so listeners see
 * its initial state.
 */
using Assets.Script.Packets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// Registry of all item prices that forwards each price's change event together with whether
    /// its owner is the local player.
    /// </summary>
    public static class ItemPriceManager
    {
        static List<ItemPrice> _values = new List<ItemPrice>();

        public static event Action<ItemPrice, bool> OnRecordChanged;

        public static ItemPrice AddNew(Character owner, ItemPriceDataRecord record)
        {
            ItemPrice instance = new ItemPrice(owner, record);
            instance.OnRecordChanged += ItemPrice_OnRecordChanged;
            _values.Add(instance);
            ItemPrice_OnRecordChanged(instance);
            return instance;
        }

        public static void Clear()
        {
            // The prices stay subscribed, so a cleared price that changes still reaches
            // OnRecordChanged.
            _values.Clear();
        }

        public static IEnumerable<ItemPrice> FindAllByCharacter(Character owner)
        {
            // Deferred: the filter runs on each enumeration, so it reflects later adds and clears.
            return _values.Where(t => t.Owner == owner);
        }

        static void ItemPrice_OnRecordChanged(ItemPrice value)
        {
            OnRecordChanged?.Invoke(value, value.Owner.Mine);
        }
    }
}
