/*
 * Shows which of a recipe's eight servant slots are open and lets the player ask to open the next
 * one. Awake turns on the base-class listening flags and ties each slot button's OnCondition to
 * OnCondition, which needs a learned active recipe and an unlocked research entry. OnUpdate
 * redraws every slot from the active recipe's record, so that each locked slot offers its buttons
 * only when the slot before it is open. The click handlers only write a slot flag, a role and the
 * recipe key into the shared CharacterManager.Me.Command object. The tech handlers leave this
 * window for a research entry in the home window.
 */
using System;
using Assets.Script.DataType;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class ProductServantLockInfoWindow : ListenerObject
    {
        /// <summary>
        /// Target of OnTech1Click and OnTech2Click, which reopen the home window on a chosen
        /// research entry.
        /// </summary>
        public HomeWindow _homeWindow;

        /// <summary>
        /// _item1State shows the recipe's own Learned state, and _item2State to _item8State show
        /// ExtraServantSlot1 to ExtraServantSlot7. No condition or click handler is wired for item
        /// 1.
        /// </summary>
        public State _item1State;
        public State _item2State;
        public State _item3State;
        public State _item4State;
        public State _item5State;
        public State _item6State;
        public State _item7State;
        public State _item8State;

        public Text _titleText;

        /// <summary>
        /// Hooks run once per component. Items 2 to 4 pass 無し, items 5 and 6 pass 補助枠拡張２, and items
        /// 7 and 8 pass 補助枠拡張３, so later slots also wait on research. Both buttons of a slot share
        /// the same gate.
        /// </summary>
        private void Awake()
        {
            ActiveRecipeListening = true;
            RecipeListening = true;
            ResearchListening = true;
            UserListening = true;

            _item2State._button.GetComponent<AssetButtonUpdater>().OnCondition += () => OnCondition(ResearchIdType.無し);
            _item2State._button2.GetComponent<AssetButtonUpdater>().OnCondition += () => OnCondition(ResearchIdType.無し);
            _item3State._button.GetComponent<AssetButtonUpdater>().OnCondition += () => OnCondition(ResearchIdType.無し);
            _item3State._button2.GetComponent<AssetButtonUpdater>().OnCondition += () => OnCondition(ResearchIdType.無し);
            _item4State._button.GetComponent<AssetButtonUpdater>().OnCondition += () => OnCondition(ResearchIdType.無し);
            _item4State._button2.GetComponent<AssetButtonUpdater>().OnCondition += () => OnCondition(ResearchIdType.無し);
            _item5State._button.GetComponent<AssetButtonUpdater>().OnCondition += () => OnCondition(ResearchIdType.補助枠拡張２);
            _item5State._button2.GetComponent<AssetButtonUpdater>().OnCondition += () => OnCondition(ResearchIdType.補助枠拡張２);
            _item6State._button.GetComponent<AssetButtonUpdater>().OnCondition += () => OnCondition(ResearchIdType.補助枠拡張２);
            _item6State._button2.GetComponent<AssetButtonUpdater>().OnCondition += () => OnCondition(ResearchIdType.補助枠拡張２);
            _item7State._button.GetComponent<AssetButtonUpdater>().OnCondition += () => OnCondition(ResearchIdType.補助枠拡張３);
            _item7State._button2.GetComponent<AssetButtonUpdater>().OnCondition += () => OnCondition(ResearchIdType.補助枠拡張３);
            _item8State._button.GetComponent<AssetButtonUpdater>().OnCondition += () => OnCondition(ResearchIdType.補助枠拡張３);
            _item8State._button2.GetComponent<AssetButtonUpdater>().OnCondition += () => OnCondition(ResearchIdType.補助枠拡張３);
        }

        /// <summary>
        /// Returns false with no active recipe or while the recipe is unlearned. Otherwise the
        /// answer is the active research center's IsUnlock result for the given type. The recipe is
        /// read fresh on each call, so the gate follows whichever recipe is active at that moment.
        /// </summary>
        private bool OnCondition(ResearchIdType type)
        {
            var recipe = CharacterManager.Me.RecipeCenter.Active;
            if (recipe == null) return false;
            if (!recipe.Record.Learned) return false;

            var research = CharacterManager.Me.ResearchCenter.Active;
            return research.IsUnlock(type);
        }

        /// <summary>
        /// Item 2 opens ExtraServantSlot1, so every item number is one above its slot number. The
        /// handler only sets command fields and does not change the display. The recipe key is read
        /// from the active recipe at click time.
        /// </summary>
        public void OnItem2Click()
        {
            CharacterManager.Me.Command.RecipeExtraServantSlot1Open = true;
            CharacterManager.Me.Command.RecipeExtraServantSlotRole = ItemRoleType.通常;
            CharacterManager.Me.Command.RecipeKeyForAbility = CharacterManager.Me.RecipeCenter.Active.Record.Key;
        }

        /// <summary>
        /// Same slot as OnItem2Click; the pair differs only in the role it writes, 育成 here against
        /// 通常 there. The same rule holds for every ClickN/ClickN2 pair below.
        /// </summary>
        public void OnItem2Click2()
        {
            CharacterManager.Me.Command.RecipeExtraServantSlot1Open = true;
            CharacterManager.Me.Command.RecipeExtraServantSlotRole = ItemRoleType.育成;
            CharacterManager.Me.Command.RecipeKeyForAbility = CharacterManager.Me.RecipeCenter.Active.Record.Key;
        }

        public void OnItem3Click()
        {
            CharacterManager.Me.Command.RecipeExtraServantSlot2Open = true;
            CharacterManager.Me.Command.RecipeExtraServantSlotRole = ItemRoleType.通常;
            CharacterManager.Me.Command.RecipeKeyForAbility = CharacterManager.Me.RecipeCenter.Active.Record.Key;
        }

        public void OnItem3Click2()
        {
            CharacterManager.Me.Command.RecipeExtraServantSlot2Open = true;
            CharacterManager.Me.Command.RecipeExtraServantSlotRole = ItemRoleType.育成;
            CharacterManager.Me.Command.RecipeKeyForAbility = CharacterManager.Me.RecipeCenter.Active.Record.Key;
        }

        public void OnItem4Click()
        {
            CharacterManager.Me.Command.RecipeExtraServantSlot3Open = true;
            CharacterManager.Me.Command.RecipeExtraServantSlotRole = ItemRoleType.通常;
            CharacterManager.Me.Command.RecipeKeyForAbility = CharacterManager.Me.RecipeCenter.Active.Record.Key;
        }

        public void OnItem4Click2()
        {
            CharacterManager.Me.Command.RecipeExtraServantSlot3Open = true;
            CharacterManager.Me.Command.RecipeExtraServantSlotRole = ItemRoleType.育成;
            CharacterManager.Me.Command.RecipeKeyForAbility = CharacterManager.Me.RecipeCenter.Active.Record.Key;
        }

        public void OnItem5Click()
        {
            CharacterManager.Me.Command.RecipeExtraServantSlot4Open = true;
            CharacterManager.Me.Command.RecipeExtraServantSlotRole = ItemRoleType.通常;
            CharacterManager.Me.Command.RecipeKeyForAbility = CharacterManager.Me.RecipeCenter.Active.Record.Key;
        }

        public void OnItem5Click2()
        {
            CharacterManager.Me.Command.RecipeExtraServantSlot4Open = true;
            CharacterManager.Me.Command.RecipeExtraServantSlotRole = ItemRoleType.育成;
            CharacterManager.Me.Command.RecipeKeyForAbility = CharacterManager.Me.RecipeCenter.Active.Record.Key;
        }

        public void OnItem6Click()
        {
            CharacterManager.Me.Command.RecipeExtraServantSlot5Open = true;
            CharacterManager.Me.Command.RecipeExtraServantSlotRole = ItemRoleType.通常;
            CharacterManager.Me.Command.RecipeKeyForAbility = CharacterManager.Me.RecipeCenter.Active.Record.Key;
        }

        public void OnItem6Click2()
        {
            CharacterManager.Me.Command.RecipeExtraServantSlot5Open = true;
            CharacterManager.Me.Command.RecipeExtraServantSlotRole = ItemRoleType.育成;
            CharacterManager.Me.Command.RecipeKeyForAbility = CharacterManager.Me.RecipeCenter.Active.Record.Key;
        }

        /// <summary>
        /// Item 7 maps to slot 6 and, like item 8, is gated by 補助枠拡張３ in Awake.
        /// </summary>
        public void OnItem7Click()
        {
            CharacterManager.Me.Command.RecipeExtraServantSlot6Open = true;
            CharacterManager.Me.Command.RecipeExtraServantSlotRole = ItemRoleType.通常;
            CharacterManager.Me.Command.RecipeKeyForAbility = CharacterManager.Me.RecipeCenter.Active.Record.Key;
        }

        public void OnItem7Click2()
        {
            CharacterManager.Me.Command.RecipeExtraServantSlot6Open = true;
            CharacterManager.Me.Command.RecipeExtraServantSlotRole = ItemRoleType.育成;
            CharacterManager.Me.Command.RecipeKeyForAbility = CharacterManager.Me.RecipeCenter.Active.Record.Key;
        }

        public void OnItem8Click()
        {
            CharacterManager.Me.Command.RecipeExtraServantSlot7Open = true;
            CharacterManager.Me.Command.RecipeExtraServantSlotRole = ItemRoleType.通常;
            CharacterManager.Me.Command.RecipeKeyForAbility = CharacterManager.Me.RecipeCenter.Active.Record.Key;
        }

        /// <summary>
        /// Last pair, for slot 7. Because RecipeExtraServantSlotRole is a single field shared by
        /// all slots, the most recent click sets the role.
        /// </summary>
        public void OnItem8Click2()
        {
            CharacterManager.Me.Command.RecipeExtraServantSlot7Open = true;
            CharacterManager.Me.Command.RecipeExtraServantSlotRole = ItemRoleType.育成;
            CharacterManager.Me.Command.RecipeKeyForAbility = CharacterManager.Me.RecipeCenter.Active.Record.Key;
        }

        /// <summary>
        /// Closes every window first, then shows the home window on 補助枠拡張２, the research that gates
        /// items 5 and 6.
        /// </summary>
        public void OnTech1Click()
        {
            MainLoop.CloseAllWindows();
            _homeWindow.ShowAndSelectTech(ResearchIdType.補助枠拡張２);
        }

        /// <summary>
        /// Does the same for 補助枠拡張３, which gates items 7 and 8.
        /// </summary>
        public void OnTech2Click()
        {
            MainLoop.CloseAllWindows();
            _homeWindow.ShowAndSelectTech(ResearchIdType.補助枠拡張３);
        }

        /// <summary>
        /// When no recipe is active or there is no user, it returns and the screen keeps its last
        /// state. The user is read only for that check.
        /// </summary>
        protected override void OnUpdate()
        {
            var recipe = CharacterManager.Me.RecipeCenter.Active;
            var user = UserManager.Me;
            if (recipe == null || user == null) return;

            // The second argument chains each slot to the one before it. Example: with the recipe
            // learned, slot 1 open and slot 2 closed, item 3 gets SetEnable(false, true) and shows
            // the lock with its buttons. Item 4 gets SetEnable(false, false) and shows the lock
            // with its buttons hidden. Item 1 passes true, so it shows the lock alone and never
            // shows buttons.
            _titleText.text = recipe.FullName;
            _item1State.SetEnable(recipe.Record.Learned, true);
            _item2State.SetEnable(recipe.Record.ExtraServantSlot1, recipe.Record.Learned);
            _item3State.SetEnable(recipe.Record.ExtraServantSlot2, recipe.Record.ExtraServantSlot1);
            _item4State.SetEnable(recipe.Record.ExtraServantSlot3, recipe.Record.ExtraServantSlot2);
            _item5State.SetEnable(recipe.Record.ExtraServantSlot4, recipe.Record.ExtraServantSlot3);
            _item6State.SetEnable(recipe.Record.ExtraServantSlot5, recipe.Record.ExtraServantSlot4);
            _item7State.SetEnable(recipe.Record.ExtraServantSlot6, recipe.Record.ExtraServantSlot5);
            _item8State.SetEnable(recipe.Record.ExtraServantSlot7, recipe.Record.ExtraServantSlot6);
        }

        /// <summary>
        /// Only activates the GameObject. The contents are filled in by OnUpdate, not here.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Serializable so that the inspector can assign each slot's widgets. The two buttons are
        /// null-checked in SetEnable, but the two images are used without a check.
        /// </summary>
        [Serializable]
        public class State
        {
            public Button _button;
            public Button _button2;
            public Image _lockImage;
            public Image _unlockImage;

            /// <summary>
            /// value true means the slot is open: both buttons are hidden and only the unlock image
            /// shows. value false shows the lock image, and the buttons are visible only when
            /// previousEnable is true. An open slot never shows buttons, whatever previousEnable
            /// is.
            /// </summary>
            public void SetEnable(bool value, bool previousEnable)
            {
                if (value)
                {
                    if(_button != null) _button.gameObject.SetActive(false);
                    if (_button2 != null) _button2.gameObject.SetActive(false);
                    _lockImage.gameObject.SetActive(false);
                    _unlockImage.gameObject.SetActive(true);
                }
                else
                {
                    // Buttons that are shown here can still be gated by their AssetButtonUpdater
                    // condition set up in Awake.
                    if (_button != null) _button.gameObject.SetActive(previousEnable);
                    if (_button2 != null) _button2.gameObject.SetActive(previousEnable);
                    _lockImage.gameObject.SetActive(true);
                    _unlockImage.gameObject.SetActive(false);
                }
            }

        }
    }
}
