/*
 * Displays one store goods and buys it on click. Real-money goods take title, description and
 * price from the store product's localized metadata and are bought through GoodsManager.Purchase.
 * Other goods use locale strings and the in-game price, ask for confirmation, then send a
 * StoreBuying packet. The same RealMoney flag decides which of the two buy buttons is visible.
 */
using Assets.Script.Packets;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class GoodsEntry : ListenerObject
    {
        private Goods _activeGoods;
        public Button _buyButton1;
        public AssetButtonUpdater _buyButton2;
        public Text _descriptionText;
        public Image _iconImage;
        public Text _quantityText1;
        public Text _titleText;
        /// <summary>
        /// Setting the goods does not refresh the display; OnUpdate does, and it skips everything
        /// while the goods is null.
        /// </summary>
        public Goods ActiveGoods { get => _activeGoods; set => _activeGoods = value; }

        /// <summary>
        /// Loads the icon sprite from Resources and applies it as an override sprite, falling back
        /// to Image/Transparent when the path loads nothing.
        /// </summary>
        private string IconImagePath { set { Sprite sprite = Resources.Load<Sprite>(value); if (sprite == null) { sprite = Resources.Load<Sprite>("Image/Transparent"); } _iconImage.overrideSprite = sprite; } }

        private void Awake()
        {
            GoodsListening = true;
        }

        public void OnClick()
        {
            if (_activeGoods.Record.RealMoney)
            {
                GoodsManager.Purchase(_activeGoods.Record.Group);
            }
            else
            {
                // The confirm format gets the localized title and a newline. The packet is sent
                // only from the OK callback; cancel does nothing.
                MessageBoxPanel.ShowOkCancel(string.Format(LocaleStringManager.Table["$c_buyconfirm"], LocaleStringManager.Table[_activeGoods.Record.Title], Environment.NewLine), () =>
                {
                    // The packet carries the goods group and an empty receipt.
                    Packet[] packets = { new StoreBuying() { Group = _activeGoods.Record.Group, Receipt = string.Empty } };
                    PacketManager.Send(packets);
                }, null);
            }
        }

        protected override void OnUpdate()
        {
            if (_activeGoods != null)
            {
                IconImagePath = _activeGoods.Record.IconImagePath;
                if (_activeGoods.Record.RealMoney)
                {
                    _buyButton1.gameObject.SetActive(true);
                    _buyButton2.gameObject.SetActive(false);
                    Product product = _activeGoods.Product;
                    _descriptionText.text = product.metadata.localizedDescription;
                    _quantityText1.text = product.metadata.localizedPriceString;
                    _titleText.text = product.metadata.localizedTitle;
                }
                else
                {
                    _buyButton1.gameObject.SetActive(false);
                    _buyButton2.gameObject.SetActive(true);
                    _descriptionText.text = LocaleStringManager.Table[_activeGoods.Record.Description];
                    _buyButton2.Quantity = _activeGoods.Record.PriceAsCash;
                    _titleText.text = LocaleStringManager.Table[_activeGoods.Record.Title];
                }
            }
        }
    }
}
