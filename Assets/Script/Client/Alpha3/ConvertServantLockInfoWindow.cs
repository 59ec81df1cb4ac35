/*
 * Shows which extra slots of a conversion-servant kind are unlocked by research and offers buttons
 * to open them. Show maps the given item role to the research needed for slot 2 and for slot 3,
 * then runs the update. The update loads the role's icon and switches each slot's lock and unlock
 * images and buttons. Slot 3's buttons appear only once slot 2's research is unlocked. Each of the
 * four buttons is enabled only while SelloutSlotUpgrade is unlocked, and the tech button jumps to
 * that research in the home window.
 */
using System;
using System.Linq.Expressions;
using Assets.Script.DataType;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class ConvertServantLockInfoWindow : ListenerObject
    {
        public HomeWindow _homeWindow;
        public Image        _iconImage;
        public State        _item2State;
        public State        _item3State;
        /// <summary>
        /// Research that unlocks slot 2, chosen by Show; both click handlers for slot 2 send it.
        /// </summary>
        ResearchIdType _requiredResearch2;
        /// <summary>
        /// Research that unlocks slot 3, chosen the same way.
        /// </summary>
        ResearchIdType _requiredResearch3;
        ItemRoleType _targetItemRole;

        void Awake()
        {
            ResearchListening = true;
            // Each of the four buttons gets the same condition: the active research must have
            // SelloutSlotUpgrade unlocked.
            _item2State._button.GetComponent<AssetButtonUpdater>().OnCondition  += () =>
            {
                var research    = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.SelloutSlotUpgrade);
            };
            _item2State._button2.GetComponent<AssetButtonUpdater>().OnCondition += () =>
            {
                var research    = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.SelloutSlotUpgrade);
            };
            _item3State._button.GetComponent<AssetButtonUpdater>().OnCondition  += () =>
            {
                var research    = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.SelloutSlotUpgrade);
            };
            _item3State._button2.GetComponent<AssetButtonUpdater>().OnCondition += () =>
            {
                var research    = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.SelloutSlotUpgrade);
            };
        }

        public void OnItem2Click()
        {
            // The two buttons of a slot send the same research id through two separate commands,
            // SlotOpen and SlotOpen2.
            CharacterManager.Me.Command.SlotOpen    = _requiredResearch2;
        }

        public void OnItem2Click2()
        {
            CharacterManager.Me.Command.SlotOpen2   = _requiredResearch2;
        }

        public void OnItem3Click()
        {
            CharacterManager.Me.Command.SlotOpen    = _requiredResearch3;
        }

        public void OnItem3Click2()
        {
            CharacterManager.Me.Command.SlotOpen2   = _requiredResearch3;
        }

        public void OnTechClick()
        {
            // Closes all windows first so that only the home window is left open at the selected
            // research.
            MainLoop.CloseAllWindows();
            _homeWindow.ShowAndSelectTech(ResearchIdType.SelloutSlotUpgrade);
        }

        protected override void OnUpdate()
        {
            var research    = CharacterManager.Me.ResearchCenter.Active;
            if (research == null)
                return;

            // Loads the icon from a path named after the role, e.g. Image/Iron for the Iron role.
            IconImagePath    = $"Image/{_targetItemRole}";
            // Slot 2's buttons are offered whenever it is still locked.
            _item2State.SetEnable(research.IsUnlock(_requiredResearch2), true);
            // For the Iron role, with the Iron2 research unlocked and Iron3 not, slot 2 shows its
            // unlock image while slot 3 shows its lock image and both buttons.
            _item3State.SetEnable(research.IsUnlock(_requiredResearch3), research.IsUnlock(_requiredResearch2));
        }

        string IconImagePath
        {
            set
            {
                var image     = Resources.Load<Sprite>(value);
                // A missing sprite falls back to the transparent image, so the previous icon is
                // not left showing.
                if (image == null)
                    image    = Resources.Load<Sprite>("Image/Transparent");

                _iconImage.overrideSprite    = image;
            }
        }

        public void Show(ItemRoleType role)
        {
            _targetItemRole    = role;
            gameObject.SetActive(true);
            // The window is activated before the research pair is chosen; OnUpdate runs only after
            // the switch, so it reads the new pair.
            switch (_targetItemRole)
            {
                case ItemRoleType.CommonWood:
                    _requiredResearch2    = ResearchIdType.CommonWoodSlotUpgrade;
                    _requiredResearch3    = ResearchIdType.CommonWoodSlotUpgradeLv2;
                    break;
                case ItemRoleType.WoodPlate:
                    _requiredResearch2    = ResearchIdType.WoodPlateSlotUpgrade;
                    _requiredResearch3    = ResearchIdType.WoodPlateSlotUpgradeLv2;
                    break;
                case ItemRoleType.BarkPlate:
                    _requiredResearch2    = ResearchIdType.BarkPlateSlotUpgrade;
                    _requiredResearch3    = ResearchIdType.BarkPlateSlotUpgradeLv2;
                    break;
                case ItemRoleType.Iron:
                    _requiredResearch2    = ResearchIdType.AutoConverterServantSlotIron2;
                    _requiredResearch3    = ResearchIdType.AutoConverterServantSlotIron3;
                    break;
            }

            OnUpdate();
        }

        [Serializable]
        public class State
        {
            public Button _button;
            public Button _button2;
            public Image  _lockImage;
            public Image  _unlockImage;

            /// <summary>
            /// value tells whether this slot is unlocked; previousEnable tells whether the slot
            /// before it is, and decides whether the buttons of a locked slot are shown.
            /// </summary>
            public void SetEnable(bool value, bool previousEnable)
            {
                if (value)
                {
                    // Once unlocked, both buttons and the lock image are hidden and only the
                    // unlock image remains.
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
    }
}
