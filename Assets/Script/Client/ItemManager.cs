using Assets.Script.Packets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// Registry of all items that forwards each item's change event, lockers included, together
    /// with whether its owner is the local player.
    /// </summary>
    public static class ItemManager
    {
        static List<Item> _values = new List<Item>();

        public static event Action<Item, bool> OnRecordChanged;

        public static Item AddNew(Character owner, ItemDataRecord record)
        {
            Item instance = new Item(owner, record);
            instance.OnRecordChanged += Item_OnRecordChanged;
            _values.Add(instance);
            // Raised once on add so listeners see the initial state.
            Item_OnRecordChanged(instance);
            return instance;
        }

        /// <summary>
        /// Clears the list without unsubscribing from the items' events.
        /// </summary>
        public static void Clear()
        {
            _values.Clear();
        }

        public static IEnumerable<Item> FindAllByCharacter(Character owner)
        {
            return _values.Where(t => t.Owner == owner);
        }

        static void Item_OnRecordChanged(Item value)
        {
            OnRecordChanged?.Invoke(value, value.Owner.Mine);
        }
    }
}
