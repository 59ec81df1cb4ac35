using Assets.Script.Packets;

namespace Assets.Script.Client.PacketHandlers
{
    /// <summary>
    /// Applies a purchase: the character, the goods and the items, then confirms the store's
    /// pending purchase.
    /// </summary>
    public class StoreBuyingReply : GenericPacketHandler<Packets.StoreBuyingReply>
    {
        public override void Do()
        {
            var character = UserManager.Me.CharacterCenter.Upsert(Packet.CharacterDataRecord, Logger.Reporter);

            foreach (var record in Packet.GoodsDataRecords)
            {
                GoodsManager.Upsert(record);
            }

            foreach (var record in Packet.ItemDataRecords)
            {
                character.ItemCenter.Upsert(record);
            }

            GoodsManager.ConfirmPendingPurchase();
        }
    }
}
