/*
 * Window listing the five lockable research-employee slots (items 2 to 6), each tied to a slot
 * research chosen in Show. OnUpdate marks a slot unlocked once its research is unlocked. It shows
 * a locked slot's two open buttons only when the slot before it is unlocked, so the slots open in
 * a chain. The buttons write the slot's research ID to Command.SlotOpen or Command.SlotOpen2.
 * Awake makes the buttons of items 4 to 6 depend on S93RecoveryRide being unlocked, and the tech
 * link jumps to that research in the home window.
 */
using Assets.Script.DataType;
using Assets.Script.Packets;
using Facebook.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class ResearchServantLockInfoWindow : ListenerObject
    {
        public HomeWindow _homeWindow;
        public State _item2State;
        public State _item3State;
        public State _item4State;
        public State _item5State;
        public State _item6State;

        /// <summary>
        /// The research that unlocks each slot, assigned in Show.
        /// </summary>
        private ResearchIdType _requiredResearch2;
        private ResearchIdType _requiredResearch3;
        private ResearchIdType _requiredResearch4;
        private ResearchIdType _requiredResearch5;
        private ResearchIdType _requiredResearch6;

        private void Awake()
        {
            ResearchListening = true;

            // Each condition reads the Active research when it is called, so a later unlock of
            // S93RecoveryRide is seen without registering the condition again.
            _item4State._button.GetComponent<AssetButtonUpdater>().OnCondition += () =>
            {
                var research = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.S93RecoveryRide);
            };

            _item4State._button2.GetComponent<AssetButtonUpdater>().OnCondition += () =>
            {
                var research = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.S93RecoveryRide);
            };
            _item5State._button.GetComponent<AssetButtonUpdater>().OnCondition += () =>
            {
                var research = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.S93RecoveryRide);
            };

            _item5State._button2.GetComponent<AssetButtonUpdater>().OnCondition += () =>
            {
                var research = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.S93RecoveryRide);
            };

            _item6State._button.GetComponent<AssetButtonUpdater>().OnCondition += () =>
            {
                var research = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.S93RecoveryRide);
            };

            _item6State._button2.GetComponent<AssetButtonUpdater>().OnCondition += () =>
            {
                var research = CharacterManager.Me.ResearchCenter.Active;
                return research.IsUnlock(ResearchIdType.S93RecoveryRide);
            };
        }

        /// <summary>
        /// Each OnItemNClick handler sends its slot's research to Command.SlotOpen, and each
        /// OnItemNClick2 handler sends it to Command.SlotOpen2.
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
        /// Closes every open window before showing the home window with S93RecoveryRide selected.
        /// </summary>
        public void OnTechClick()
        {
            MainLoop.CloseAllWindows();
            _homeWindow.ShowAndSelectTech(ResearchIdType.S93RecoveryRide);
        }

        protected override void OnUpdate()
        {
            var research = CharacterManager.Me.ResearchCenter.Active;
            var user = UserManager.Me;
            // With no active research or no user there is nothing to show, so the slots keep their
            // last state.
            if ((research == null) || (user == null))
            {
                return;
            }

            // Slot 2 has no slot before it, so its buttons show whenever it is locked. Each later
            // slot passes whether the previous slot's research is unlocked.
            _item2State.SetEnable(research.IsUnlock(_requiredResearch2), true);
            _item3State.SetEnable(research.IsUnlock(_requiredResearch3), research.IsUnlock(_requiredResearch2));
            _item4State.SetEnable(research.IsUnlock(_requiredResearch4), research.IsUnlock(_requiredResearch3));
            _item5State.SetEnable(research.IsUnlock(_requiredResearch5), research.IsUnlock(_requiredResearch4));
            _item6State.SetEnable(research.IsUnlock(_requiredResearch6), research.IsUnlock(_requiredResearch5));
        }

        public void Show()
        {
            gameObject.SetActive(true);


            _requiredResearch2 = ResearchIdType.S7RecoveryBasicSlot;
            _requiredResearch3 = ResearchIdType.S13RecoveryPremiumSlot;
            _requiredResearch4 = ResearchIdType.S37RecoveryGoldSlot;
            _requiredResearch5 = ResearchIdType.S57RecoveryPlatinumSlot;
            _requiredResearch6 = ResearchIdType.S77RecoveryDiamondSlot;

            // OnUpdate reads the research fields, so they are set before this first draw.
            OnUpdate();
        }

        [Serializable]
        public class State
        {
            public Button _button;
            public Button _button2;
            public Image _lockImage;
            public Image _unlockImage;

            /// <summary>
            /// value is whether this slot is unlocked, and previousEnable is whether the slot
            /// before it is. An unlocked slot shows only the unlock image. A locked slot shows the
            /// lock image, plus both buttons only when previousEnable is true. For example, with
            /// slots 2 and 3 unlocked, slot 4 shows its buttons and slot 5 hides them.
            /// </summary>
            public void SetEnable(bool value, bool previousEnable)
            {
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
    }
}
