// Stand-in for the game's server: the shop (StoreBuying).
using System.Collections.Generic;
using System.Linq;
using Assets.Script.DataType;
using Assets.Script.Packets;

namespace GameServer
{
    public partial class World
    {
        /// <summary>
        /// What each goods gives: the goods record only names and prices it.
        /// </summary>
        public List<GoodsItem> GoodsItems = new List<GoodsItem>();

        ReplyPacket OnStoreBuying(StoreBuying p)
        {
            // A real-money receipt would need the store's validation, which the billing stand-in never gives.
            var goods = Goods.FirstOrDefault(t => t.Group == p.Group);
            if (goods.Group == null || goods.RealMoney || !Pay(ItemRoleType.Cash, goods.PriceAsCash))
                return null;
            foreach (var item in GoodsItems.Where(t => t.Group == p.Group))
                Give(item.Key, 1, item.Quantity);
            return new StoreBuyingReply { CharacterDataRecord = _me.Record, GoodsDataRecords = Goods, ItemDataRecords = _me.Items.ToArray() };
        }
    }

    public class GoodsItem
    {
        public string Group;
        public string Key;
        public long Quantity;
    }
}
