/*
 * Enables a button only when the player's items of one role add up to at least the set quantity
 * and any OnCondition handler agrees, and colours the quantity black or red to match. Redraws come
 * from item changes, through the switch set in Awake, and come at once when Quantity changes or a
 * postfix is set.
 */
namespace Assets.Script.Client.Alpha3 {
    using Assets.Script.DataType;
    using System;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    
    
    [RequireComponent(typeof(Button))]
    public class AssetButtonUpdater : ListenerObject {
        
        public ItemRoleType _assetType;
        
        private string _quantityPostfix = string.Empty;
        
        private long _previousQuantity;
        
        public long _quantity;
        
        public Text _quantityText;
        
        protected override void OnUpdate() {
            // A quantity of 0 or less shows the localized free-cost text instead of a number, and
            // the postfix is appended in either case.
            this._quantityText.text = (_quantity > 0) ? _quantity.ToString("N0") : LocaleStringManager.Table["$c_costfree"];
            this._quantityText.text += _quantityPostfix;
            long assets = CharacterManager.Me.ItemCenter.FindAllByRole(_assetType).Sum(t => t.Quantity);
            // With several handlers attached, the multicast Func returns only the last handler's
            // result.
            bool conditionMet = (this.OnCondition == null) ? true : this.OnCondition();
            bool enough = ((assets >= _quantity) 
                        && conditionMet);
            GetComponent<Button>().interactable = enough;
            this._quantityText.color = (enough ? Color.black : new Color(255f / 255, 45f / 255, 0f / 255));
        }
        
        public event Func<bool> OnCondition;
        
        public long Quantity {
            set {
                this._quantity = value;
                // Setting the same quantity again skips the redraw.
                if ((this._quantity != this._previousQuantity)) {
                    this._previousQuantity = this._quantity;
                    this.OnUpdate();
                }
            }
        }
        
        public string QuantityPostfix {
            set {
                this._quantityPostfix = value;
                this.OnUpdate();
            }
        }
        
        private void Awake() {
            this.ItemListening = true;
        }
    }
}
