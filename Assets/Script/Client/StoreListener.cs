/*
 * Unity IAP listener that starts purchases, passes each completed store purchase to the game
 * server and confirms it later. Purchase marks a transaction as in flight and asks the controller
 * to buy. ProcessPurchase keeps the product, sends its id and receipt in a StoreBuying packet and
 * returns Pending. ConfirmPendingPurchase then finishes the purchase. Every member that touches
 * _controller needs OnInitialized to have run first.
 */
using Assets.Script.Core;
using UnityEngine.Purchasing;
using Assets.Script.Packets;

namespace Assets.Script.Client
{
    using static Assets.Script.Client.MessageBoxPanel;

    public class StoreListener : IStoreListener
    {
        /// <summary>
        /// True when no purchase is in flight; Purchase clears it, and ConfirmPendingPurchase or
        /// OnPurchaseFailed sets it again.
        /// </summary>
        bool _completeTransaction = true;
        IStoreController _controller;
        Logger _logger;
        /// <summary>
        /// Holds one product only; a later ProcessPurchase replaces it before it is confirmed.
        /// </summary>
        Product _pendingProduct;
        bool _ready;

        public StoreListener()
        {
            _logger = new Logger(GetType().Name, Log.Instance);
        }

        public void ConfirmPendingPurchase()
        {
            // Confirms whichever product ProcessPurchase stored last.
            _controller.ConfirmPendingPurchase(_pendingProduct);
            _pendingProduct = null;
            _completeTransaction = true;
        }

        public void CheckReceipts()
        {
            // Confirms every product that still carries a receipt, without sending anything to the
            // server.
            foreach (var product in _controller.products.all)
            {
                if (product.hasReceipt)
                {
                    _controller.ConfirmPendingPurchase(product);
                }
            }
        }

        public Product GetProductByGoods(Goods goods)
        {
            // Uses the goods' Group value as the store product id.
            return _controller.products.WithID(goods.Record.Group);
        }

        void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            // The only place _ready becomes true.
            _ready = true;
        }

        void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
        {
            _logger.WriteErrorLine(error.ToString());
            // Every failure is logged, and only PurchasingUnavailable also shows a message box;
            // _ready stays false in every case.
            switch (error)
            {
                case InitializationFailureReason.AppNotKnown:
                case InitializationFailureReason.NoProductsAvailable:
                    break;
                case InitializationFailureReason.PurchasingUnavailable:
                    ShowOkOnly("기기 설정으로 인해 상점 구매 기능을 사용할 수 없습니다.", null);
                    break;
            }
        }

        void IStoreListener.OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            // Clears the in-flight state but leaves _pendingProduct as it was.
            _completeTransaction = true;
            _logger.WriteErrorLine(string.Format("purchase failed id:{0} {1}", i.definition.id, p));
        }

        PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs e)
        {
            _pendingProduct = e.purchasedProduct;
            PacketManager.Send(new StoreBuying
            {
                Group = e.purchasedProduct.definition.id,
                Receipt = e.purchasedProduct.receipt
            });
            // Pending keeps the store transaction open until ConfirmPendingPurchase is called.
            return PurchaseProcessingResult.Pending;
        }

        public void Purchase(string group)
        {
            // Before initialization it only shows a message box, and no purchase starts.
            if (!_ready)
            {
                ShowOkOnly("현재 상점 기능을 사용할 수 없습니다.", null);
            }
            else
            {
                _completeTransaction = false;
                _controller.InitiatePurchase(group);
            }
        }

        public bool CompleteTransaction
        {
            get
            {
                return _completeTransaction;
            }
        }

        public bool Ready
        {
            get
            {
                return _ready;
            }
        }
    }
}
