/*
 * Shows which of five unlockable slots, numbered 2 to 6, are open for one item role, and lets the
 * player request opening the next one. Show picks the research id each slot needs for the given
 * role, activates the window and draws it at once through OnUpdate, which ListenerObject can call
 * again later. Each State groups one slot's two open buttons with its lock and unlock images, and
 * SetEnable chooses which of them appear. The click handlers write a stored research id into the
 * player's Command object, so they depend on Show having set those ids first.
 */
using System;
using Assets.Script.DataType;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class ResourceServantLockInfoWindow : ListenerObject
    {
        /// <summary>
        /// Holds one slot's graphics. Because it is a serializable nested class, each instance's
        /// buttons and images are assigned in the Unity inspector.
        /// </summary>
        [Serializable]
        public class State
        {
            public Button _button;
            public Button _button2;
            public Image _lockImage;
            public Image _unlockImage;

            /// <summary>
            /// An unlocked slot shows only its unlock image. A locked slot shows its lock image,
            /// and it shows both buttons only when previousEnable is true; OnUpdate passes the
            /// unlock state of the slot before it. So buttons appear on the first locked slot after
            /// an unlocked run: with slots 2 and 3 unlocked, slot 4 gets buttons and slot 5 does
            /// not.
            /// </summary>
            public void SetEnable(bool value, bool previousEnable)
            {
                // toggle graphics
                if (value)
                {
                    _button.gameObject.SetActive(false);
                    _button2.gameObject.SetActive(false);
                    _lockImage.gameObject.SetActive(false);
                    _unlockImage.gameObject.SetActive(true);
                }
                else
                {
                    _button.gameObject.SetActive(previousEnable);
                    _button2.gameObject.SetActive(previousEnable);
                    _lockImage.gameObject.SetActive(true);
                    _unlockImage.gameObject.SetActive(false);
                }
            }
        }

        public HomeWindow _homeWindow;
        public Image _iconImage;
        public State _item2State;
        public State _item3State;
        public State _item4State;
        public State _item5State;
        public State _item6State;
        /// <summary>
        /// Research ids that unlock slots 2 to 6. Show fills them from the target role, OnUpdate
        /// reads them to draw the slots, and each click handler sends one as its value.
        /// </summary>
        private ResearchIdType _requiredResearch2;
        private ResearchIdType _requiredResearch3;
        private ResearchIdType _requiredResearch4;
        private ResearchIdType _requiredResearch5;
        private ResearchIdType _requiredResearch6;
        /// <summary>
        /// Role last passed to Show; it selects the research ids and names the icon resource.
        /// </summary>
        private ItemRoleType _targetItemRole;

        /// <summary>
        /// Turns on ResearchListening from ListenerObject. Each button of slots 4, 5 and 6 gets a
        /// condition that is true once AS14_AutomaticCratePutter is unlocked in the active
        /// research; slots 2 and 3 get no condition.
        /// </summary>
        private void Awake()
        {
            ResearchListening = true;

            _item4State._button.GetComponent<AssetButtonUpdater>().OnCondition += () =>
            {
                var research = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.AS14_AutomaticCratePutter);
            };
            _item4State._button2.GetComponent<AssetButtonUpdater>().OnCondition += () =>
            {
                var research = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.AS14_AutomaticCratePutter);
            };
            _item5State._button.GetComponent<AssetButtonUpdater>().OnCondition += () =>
            {
                var research = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.AS14_AutomaticCratePutter);
            };
            _item5State._button2.GetComponent<AssetButtonUpdater>().OnCondition += () =>
            {
                var research = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.AS14_AutomaticCratePutter);
            };
            _item6State._button.GetComponent<AssetButtonUpdater>().OnCondition += () =>
            {
                var research = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.AS14_AutomaticCratePutter);
            };
            _item6State._button2.GetComponent<AssetButtonUpdater>().OnCondition += () =>
            {
                var research = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.AS14_AutomaticCratePutter);
            };
        }

        /// <summary>
        /// Writes slot 2's research id into Command.SlotOpen. Each OnItemNClick does the same for
        /// its slot, and each OnItemNClick2 writes to SlotOpen2 instead, which is the only
        /// difference between a slot's two buttons.
        /// </summary>
        public void OnItem2Click()
        {
            CharacterManager.Me.Command.SlotOpen = _requiredResearch2;
        }

        public void OnItem2Click2()
        {
            CharacterManager.Me.Command.SlotOpen2 = _requiredResearch2;
        }

        public void OnItem3Click()
        {
            CharacterManager.Me.Command.SlotOpen = _requiredResearch3;
        }

        public void OnItem3Click2()
        {
            CharacterManager.Me.Command.SlotOpen2 = _requiredResearch3;
        }

        public void OnItem4Click()
        {
            CharacterManager.Me.Command.SlotOpen = _requiredResearch4;
        }

        public void OnItem4Click2()
        {
            CharacterManager.Me.Command.SlotOpen2 = _requiredResearch4;
        }

        public void OnItem5Click()
        {
            CharacterManager.Me.Command.SlotOpen = _requiredResearch5;
        }

        public void OnItem5Click2()
        {
            CharacterManager.Me.Command.SlotOpen2 = _requiredResearch5;
        }

        public void OnItem6Click()
        {
            CharacterManager.Me.Command.SlotOpen = _requiredResearch6;
        }

        public void OnItem6Click2()
        {
            CharacterManager.Me.Command.SlotOpen2 = _requiredResearch6;
        }

        /// <summary>
        /// Closes every window first, then has the home window show and select
        /// AS14_AutomaticCratePutter, the research that the buttons of slots 4 to 6 wait on.
        /// </summary>
        public void OnTechClick()
        {
            MainLoop.CloseAllWindows();
            _homeWindow.ShowAndSelectTech(ResearchIdType.AS14_AutomaticCratePutter);
        }

        protected override void OnUpdate()
        {
            var researchCenter = CharacterManager.Me.ResearchCenter;
            var research = researchCenter.Active;
            // With no active research nothing is redrawn, not even the icon, so the window keeps
            // its last state.
            if (research == null)
            {
                return;
            }

            // The icon path is the role's enum name under Image; for example, Wood gives
            // Image/Wood.
            IconImagePath = string.Format("Image/{0}", _targetItemRole);
            // Slot 2 has no slot before it, so its buttons show whenever it is still locked. Each
            // later slot passes the unlock state of the slot before it.
            _item2State.SetEnable(research.IsUnlock(_requiredResearch2), true);
            _item3State.SetEnable(research.IsUnlock(_requiredResearch3), research.IsUnlock(_requiredResearch2));
            _item4State.SetEnable(research.IsUnlock(_requiredResearch4), research.IsUnlock(_requiredResearch3));
            _item5State.SetEnable(research.IsUnlock(_requiredResearch5), research.IsUnlock(_requiredResearch4));
            _item6State.SetEnable(research.IsUnlock(_requiredResearch6), research.IsUnlock(_requiredResearch5));
        }

        /// <summary>
        /// Sets the role and its five research ids, activates the window and draws it at once
        /// instead of waiting for the next update. A role not listed in the switch keeps the ids
        /// from the previous Show, or their default values on the first call.
        /// </summary>
        public void Show(ItemRoleType role)
        {
            _targetItemRole = role;

            gameObject.SetActive(true);

            switch (_targetItemRole)
            {
                case ItemRoleType.EnergyResourceCard:
                    _requiredResearch2 = ResearchIdType.EnergyResourceCardSlot;
                    _requiredResearch3 = ResearchIdType.EnergyResourceCardSlot_L2;
                    _requiredResearch4 = ResearchIdType.EnergyResourceCardSlot_L3;
                    _requiredResearch5 = ResearchIdType.EnergyResourceCardSlot_L4;
                    _requiredResearch6 = ResearchIdType.EnergyResourceCardSlot_L5;
                    break;
                case ItemRoleType.FuelResourceCard:
                    _requiredResearch2 = ResearchIdType.FuelResourceCardSlot;
                    _requiredResearch3 = ResearchIdType.FuelResourceCardSlot_L2;
                    _requiredResearch4 = ResearchIdType.FuelResourceCardSlot_L3;
                    _requiredResearch5 = ResearchIdType.FuelResourceCardSlot_L4;
                    _requiredResearch6 = ResearchIdType.FuelResourceCardSlot_L5;
                    break;
                case ItemRoleType.RatioResourceCard:
                    _requiredResearch2 = ResearchIdType.RatioResourceCardSlot;
                    _requiredResearch3 = ResearchIdType.RatioResourceCardSlot_L2;
                    _requiredResearch4 = ResearchIdType.RatioResourceCardSlot_L3;
                    _requiredResearch5 = ResearchIdType.RatioResourceCardSlot_L4;
                    _requiredResearch6 = ResearchIdType.RatioResourceCardSlot_L5;
                    break;
                case ItemRoleType.MetalResourceCard:
                    _requiredResearch2 = ResearchIdType.MetalResourceCardSlot;
                    _requiredResearch3 = ResearchIdType.MetalResourceCardSlot_L2;
                    _requiredResearch4 = ResearchIdType.MetalResourceCardSlot_L3;
                    _requiredResearch5 = ResearchIdType.MetalResourceCardSlot_L4;
                    _requiredResearch6 = ResearchIdType.MetalResourceCardSlot_L5;
                    break;
                case ItemRoleType.ProductResourceCard:
                    _requiredResearch2 = ResearchIdType.ProductResourceCardSlot;
                    _requiredResearch3 = ResearchIdType.ProductResourceCardSlot_L2;
                    _requiredResearch4 = ResearchIdType.ProductResourceCardSlot_L3;
                    _requiredResearch5 = ResearchIdType.ProductResourceCardSlot_L4;
                    _requiredResearch6 = ResearchIdType.ProductResourceCardSlot_L5;
                    break;
                case ItemRoleType.ConsumerCard:
                    _requiredResearch2 = ResearchIdType.ConsumerCardSlot;
                    _requiredResearch3 = ResearchIdType.ConsumerCardSlot_L2;
                    _requiredResearch4 = ResearchIdType.ConsumerCardSlot_L3;
                    _requiredResearch5 = ResearchIdType.ConsumerCardSlot_L4;
                    _requiredResearch6 = ResearchIdType.ConsumerCardSlot_L5;
                    break;
                case ItemRoleType.TrapResourceCard:
                    _requiredResearch2 = ResearchIdType.TrapResourceCardSlot;
                    _requiredResearch3 = ResearchIdType.TrapResourceCardSlot_L2;
                    _requiredResearch4 = ResearchIdType.TrapResourceCardSlot_L3;
                    _requiredResearch5 = ResearchIdType.TrapResourceCardSlot_L4;
                    _requiredResearch6 = ResearchIdType.TrapResourceCardSlot_L5;
                    break;
                // Wood is the only listed role whose ids use the ServantSlotAuto names instead of
                // card slot levels.
                case ItemRoleType.Wood:
                    _requiredResearch2 = ResearchIdType.WoodServantSlotAuto2;
                    _requiredResearch3 = ResearchIdType.WoodServantSlotAuto3;
                    _requiredResearch4 = ResearchIdType.WoodServantSlotAuto4;
                    _requiredResearch5 = ResearchIdType.WoodServantSlotAuto5;
                    _requiredResearch6 = ResearchIdType.WoodServantSlotAuto6;
                    break;
            }

            OnUpdate();
        }

        /// <summary>
        /// Loads the sprite at the given Resources path, falling back to Image/Transparent when
        /// none is found. It sets the result as the icon's overrideSprite, so the Image's own
        /// sprite field is left as it was.
        /// </summary>
        private string IconImagePath
        {
            set
            {
                var sprite = Resources.Load<Sprite>(value);
                if (sprite == null)
                {
                    sprite = Resources.Load<Sprite>("Image/Transparent");
                }

                _iconImage.overrideSprite = sprite;
            }
        }
    }
}
