/*
 * Keeps the list box in step with this tab's page. Goods on the page that the user has already
 * bought once are left out. Entries whose goods is no longer available are removed, and available
 * goods without an entry get one.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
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
                Goods[] availableGoods = allGoods.Except(allBoughtGoods).ToArray();
                GoodsEntry[] allEntries = _listBox.GetAllEntries<GoodsEntry>().ToArray();
                // Stale entries include any whose goods was bought once since the last update.
                GoodsEntry[] staleEntries = allEntries.Where(t => !availableGoods.Contains(t.ActiveGoods)).ToArray();
                foreach (GoodsEntry entry in staleEntries)
                {
                    _listBox.Remove(entry.gameObject);
                }
                // New goods are checked against all entries taken before removal. Removed entries
                // held goods outside the available set, so they cannot block an available goods
                // from being added.
                Goods[] newGoods = availableGoods.Where(goods => allEntries.All(entry => entry.ActiveGoods != goods)).ToArray();
                foreach (Goods row in newGoods)
                {
                    _listBox.Add<GoodsEntry>(t => t.ActiveGoods = row);
                }
            }
        }
    }
}
