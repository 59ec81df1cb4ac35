using Assets.Script.Packets;
using System;
using UnityEngine.Purchasing;

namespace Assets.Script.Client
{
    /// <summary>
    /// One shop goods; real-money goods are sold by the store under their group.
    /// </summary>
    public class Goods
    {
        GoodsDataRecord _record;

        public Goods(GoodsDataRecord record)
        {
            _record = record;
        }

        public event Action<Goods> OnRecordChanged;

        /// <summary>
        /// Null while the store is not ready.
        /// </summary>
        public Product Product
        {
            get
            {
                StoreListener store = GoodsManager.Store;
                return store.Ready ? store.GetProductByGoods(this) : null;
            }
        }

        public GoodsDataRecord Record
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
    }
}
