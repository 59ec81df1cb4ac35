using System.Linq;
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    /// <summary>
    /// Keeps one entry per goods item on this page, leaving out groups already bought once; only
    /// entries that differ are removed or added, so existing rows are kept.
    /// </summary>
    public class GoodsTab : ListenerObject
    {
        public ListBox2 _listBox;
        public int _pageNumber;

        private void Awake()
        {
            GoodsListening = true;
        }

        protected override void OnUpdate()
        {
            if (_listBox == null)
            {
                // something went wrong
            }
            else
            {
                var allGoods = GoodsManager.AllProducts.Where(t => t.Record.PageNumber == _pageNumber).ToArray();
                var allBoughtGoods = allGoods.Where(t => UserManager.Me.Record.BoughtOnceGoods.Contains(t.Record.Group)).ToArray();
                Goods[] states = allGoods.Except(allBoughtGoods).ToArray();
                GoodsEntry[] allEntries = _listBox.GetAllEntries<GoodsEntry>().ToArray();
                // Entries whose goods have been bought or moved off the page are removed.
                GoodsEntry[] iters1 = allEntries.Where(t => !states.Contains(t.ActiveGoods)).ToArray();
                foreach (GoodsEntry iter in iters1)
                {
                    _listBox.Remove(iter.gameObject);
                }
                // Adds only goods that have no entry yet, comparing against entries read before
                // the removals.
                Goods[] iters2 = states.Where(t1 => allEntries.All(t2 => t2.ActiveGoods != t1)).ToArray();
                foreach (Goods row in iters2)
                {
                    _listBox.Add<GoodsEntry>(t => t.ActiveGoods = row);
                }
            }
        }
    }
}
