using Assets.Script.Packets;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;

namespace Assets.Script.Client
{
    /// <summary>
    /// Shop goods, and the one store listener that sells the real-money ones.
    /// </summary>
    public static class GoodsManager
    {
        static StoreListener _store = new StoreListener();
        /// <summary>
        /// Set when a real-money goods the store has not been given arrives.
        /// </summary>
        static bool _storeStale;
        static List<Goods> _values = new List<Goods>();

        public static event Action<Goods, bool> OnRecordChanged;

        public static IEnumerable<Goods> AllProducts => _values;

        /// <summary>
        /// Initialises the store on first use, and again after a new real-money goods arrived, with
        /// every real-money group as a product id.
        /// </summary>
        internal static StoreListener Store
        {
            get
            {
                if (_storeStale)
                {
                    _storeStale = false;
                    var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
                    foreach (var goods in _values.Where(t => t.Record.RealMoney))
                        builder.AddProduct(goods.Record.Group, ProductType.Consumable);
                    UnityPurchasing.Initialize(_store, builder);
                }
                return _store;
            }
        }

        /// <summary>
        /// Called after the server handles StoreBuying; in-game goods leave no store purchase
        /// pending, so nothing is confirmed for them.
        /// </summary>
        public static void ConfirmPendingPurchase()
        {
            if (!_store.CompleteTransaction)
                _store.ConfirmPendingPurchase();
        }

        public static void Purchase(string group)
        {
            Store.Purchase(group);
        }

        public static Goods Upsert(GoodsDataRecord record)
        {
            Goods result = _values.FirstOrDefault(t => t.Record.Group == record.Group);
            if (result != null)
            {
                result.Record = record;
            }
            else
            {
                result = new Goods(record);
                result.OnRecordChanged += Goods_OnRecordChanged;
                _values.Add(result);
                if (record.RealMoney)
                    _storeStale = true;
                Goods_OnRecordChanged(result);
            }
            return result;
        }

        static void Goods_OnRecordChanged(Goods value)
        {
            OnRecordChanged?.Invoke(value, true);
        }
    }
}
