/*
 * Drives one servant slot in a row of slots. Each OnUpdate looks up the servant for the slot's
 * role, resource and index, then shows the occupied, open or locked look, sets the slot frame by
 * level and refreshes the gold and stock notices. The servant is held through ActiveServant, which
 * moves the OnStart and OnStop handlers from the old servant to the new one. Those handlers set
 * the time window that ServantEntity_OnDraw turns into the gauge fill. Dragging a slot onto
 * another builds a floating copy of its image, checks slot levels on both sides, writes the move
 * into the owner's command and swaps the two slots' servants on screen at once.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Script.DataType;
using Assets.Script.Packets;

namespace Assets.Script.Client.Alpha3
{
    public class ServantEntity : ListenerObject
    {
        /// <summary>
        /// Servant shown in this slot, or null when the slot is empty. It is only assigned through
        /// ActiveServant, so the start and stop handlers stay attached to exactly one servant.
        /// </summary>
        private Servant _activeServant;
        /// <summary>
        /// Objects shown while the slot is open but holds no servant; SetUnlockUi turns them on,
        /// while Activate and SetLockUi turn them off.
        /// </summary>
        public GameObject[] _forEmpty;
        /// <summary>
        /// Objects shown for a locked slot, but only when the slot before it is open; see
        /// SetLockUi.
        /// </summary>
        public GameObject[] _forLock;
        /// <summary>
        /// Objects shown while a servant occupies the slot; Activate turns them on, and OnUpdate
        /// turns them off for every slot without a servant.
        /// </summary>
        public GameObject[] _forWorking;
        /// <summary>
        /// Progress gauge whose fill runs from 0 to 1 across the servant's current work interval;
        /// it is reset to 0 when the servant stops.
        /// </summary>
        public Image _gaugeImage;
        public GameObject _goldLackNoticeButton;
        public Image _iconImage;
        private GameObject _imitationForDragging;
        /// <summary>
        /// Zero-based slot position within its row. It indexes the research id tables (0 to 2 for
        /// converter slots, 0 to 5 for resource slots), the recipe's slot levels and the servant
        /// lookups.
        /// </summary>
        public int _index;
        public Image _mainButtonImage;
        /// <summary>
        /// End of the current work interval, paired with _startTime; both are set together in
        /// _activeServant_OnStart and read by ServantEntity_OnDraw.
        /// </summary>
        private DateTime _nextTime = DateTime.MaxValue;
        public Button _pauseButton;
        /// <summary>
        /// Resource this slot serves. It selects the research id table and, lower-cased, is the
        /// object key used to find servants and to address a drag target, so Iron becomes "iron".
        /// </summary>
        public ItemRoleType _resource;
        public Button _resumeButton;
        /// <summary>
        /// Role switches set in the inspector. Every role branch tests them in the order convert,
        /// product, research, resource, so the first true flag decides.
        /// </summary>
        public Flag _role;
        public Image _slotImage;
        private DateTime _startTime = DateTime.MinValue;
        public GameObject _stockLackNoticeButton;

        /// <summary>
        /// Fixes the gauge window to the interval that ends at the next work time. With an interval
        /// of 10000 ms, _startTime lies 10 seconds before _nextTime, so the gauge fills over those
        /// 10 seconds.
        /// </summary>
        private void _activeServant_OnStart(Servant servant)
        {
            Drawing = true;

            _nextTime = servant.Record.NextWorkTime;
            _startTime = servant.Record.NextWorkTime.AddMilliseconds(-servant.Record.IntervalMilliseconds);
        }

        private void _activeServant_OnStop(Servant servant)
        {
            Drawing = false;

            _gaugeImage.fillAmount = 0.0F;

            // The gold and stock notices can only show for a servant that is not working, so they
            // are recomputed when it stops.
            UpdateLackButtons();
        }

        private Servant ActiveServant
        {
            set
            {
                // Assigning the servant already held does nothing, so the lookup that OnUpdate
                // repeats neither rebinds the handlers nor resets the gauge.
                if (value != _activeServant)
                {
                    // 更新前のサーヴァントからイヴェント定義を削除
                    if (_activeServant != null)
                    {
                        _activeServant.OnStart -= _activeServant_OnStart;
                        _activeServant.OnStop -= _activeServant_OnStop;
                    }
                    _activeServant = value;

                    // 更新後のサーヴァントにイヴェントを定義
                    if (_activeServant != null)
                    {
                        _activeServant.OnStart += _activeServant_OnStart;
                        _activeServant.OnStop += _activeServant_OnStop;

                        // A newly bound servant may already be working or idle. The matching
                        // handler runs at once instead of waiting for the servant's next event, so
                        // the gauge window is set or the gauge and notices are cleared.
                        if (_activeServant.Working)
                        {
                            _activeServant_OnStart(_activeServant);
                        }
                        else
                        {
                            _activeServant_OnStop(_activeServant);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the main button sprite by level. Levels 2 and 3 have their own sprites; 1 and
        /// any other value, such as 0 or 4, use the level-1 sprite.
        /// </summary>
        private int ButtonImageLevel
        {
            set
            {
                var path = String.Empty;
                switch (value)
                {
                    case 2:
                        path = "Image/Lv2Button";
                        break;
                    case 3:
                        path = "Image/Lv3Button";
                        break;
                    case 1:
                    default:
                        path = "Image/Lv1Button";
                        break;
                }
                var sprite = Resources.Load<Sprite>(path);

                // A sprite missing from Resources falls back to the transparent image.
                if (sprite == null)
                {
                    sprite = Resources.Load<Sprite>("Image/Transparent");
                }

                // overrideSprite changes what the Image draws without replacing its assigned
                // sprite.
                _mainButtonImage.overrideSprite = sprite;
            }
        }

        /// <summary>
        /// Loads the icon from a Resources path taken from the servant record, with the same
        /// transparent fallback as the level sprites.
        /// </summary>
        private string IconImagePath
        {
            set
            {
                var path = value;
                var sprite = Resources.Load<Sprite>(path);

                if (sprite == null)
                {
                    sprite = Resources.Load<Sprite>("Image/Transparent");
                }

                _iconImage.overrideSprite = sprite;
            }
        }

        /// <summary>
        /// Shows exactly one of the two buttons: resume while paused, pause otherwise.
        /// </summary>
        private bool Paused
        {
            set
            {
                _pauseButton.gameObject.SetActive(!value);
                _resumeButton.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Applies the ButtonImageLevel mapping to the slot frame. Levels 2 and 3 have their own
        /// sprites, and every other value uses the level-1 sprite.
        /// </summary>
        private int SlotLevel
        {
            set
            {
                var path = String.Empty;
                switch (value)
                {
                    case 2:
                        path = "Image/Lv2Slot";
                        break;
                    case 3:
                        path = "Image/Lv3Slot";
                        break;
                    case 1:
                    default:
                        path = "Image/Lv1Slot";
                        break;
                }
                var sprite = Resources.Load<Sprite>(path);

                if (sprite == null)
                {
                    sprite = Resources.Load<Sprite>("Image/Transparent");
                }

                _slotImage.overrideSprite = sprite;
            }
        }

        /// <summary>
        /// Switches the slot to its occupied look and copies level, icon and paused state from the
        /// servant record. It reads _activeServant without a null check, so a servant must be bound
        /// first.
        /// </summary>
        private void Activate()
        {
            foreach (var o in _forEmpty)
            {
                o.SetActive(false);
            }
            foreach (var o in _forLock)
            {
                o.SetActive(false);
            }
            foreach (var o in _forWorking)
            {
                o.SetActive(true);
            }
            _slotImage.gameObject.SetActive(true);

            ButtonImageLevel = _activeServant.Record.Level;
            IconImagePath = _activeServant.Record.IconImagePath;
            Paused = _activeServant.Record.Paused;
        }

        /// <summary>
        /// Turns on the base class's listening flags for active recipe, recipe, research and
        /// servant changes, and hooks the draw and start handlers.
        /// </summary>
        private void Awake()
        {
            ActiveRecipeListening = true;
            RecipeListening = true;
            ResearchListening = true;
            ServantListening = true;

            OnDraw += ServantEntity_OnDraw;
            OnStart += ServantEntity_OnStart;
        }

        /// <summary>
        /// Uses this slot's own index; the overload with a parameter also serves the previous-slot
        /// check in OnUpdate.
        /// </summary>
        private ResearchIdType GetConverterServantSlotIdFromIndex()
        {
            return GetConverterServantSlotIdFromIndex(_index);
        }

        /// <summary>
        /// Maps a slot index to the research id that unlocks a converter slot of this resource.
        /// Only Iron, Stone and Tree have tables of three ids, so index must be 0 to 2. Any other
        /// resource keeps the empty array, and indexing it throws IndexOutOfRangeException.
        /// </summary>
        private ResearchIdType GetConverterServantSlotIdFromIndex(int index)
        {
            var array = new ResearchIdType[0];

            switch (_resource)
            {
                case ItemRoleType.Iron:
                    array = new[]
                    {
                        ResearchIdType.AutoConverterServantSlotIron1,
                        ResearchIdType.AutoConverterServantSlotIron2,
                        ResearchIdType.AutoConverterServantSlotIron3
                    };
                    break;
                case ItemRoleType.Stone:
                    array = new[]
                    {
                        ResearchIdType.AutoConverterServantSlotStone1,
                        ResearchIdType.AutoConverterServantSlotStone2,
                        ResearchIdType.AutoConverterServantSlotStone3
                    };
                    break;
                case ItemRoleType.Tree:
                    array = new[]
                    {
                        ResearchIdType.AutoConverterServantSlotTree1,
                        ResearchIdType.AutoConverterServantSlotTree2,
                        ResearchIdType.AutoConverterServantSlotTree3
                    };
                    break;
            }

            return array[index];
        }

        private ResearchIdType GetResourceServantSlotIdFromIndex()
        {
            return GetResourceServantSlotIdFromIndex(_index);
        }

        /// <summary>
        /// Does the same lookup for resource slots. Gold, Iron, Seed, Stone, TraceA, Tree and Wood
        /// each have six ids, so index runs 0 to 5; other resources or indexes throw
        /// IndexOutOfRangeException.
        /// </summary>
        private ResearchIdType GetResourceServantSlotIdFromIndex(int index)
        {
            var array = new ResearchIdType[0];

            switch (_resource)
            {
                case ItemRoleType.Gold:
                    array = new[]
                    {
                        ResearchIdType.SlotAutoGold,
                        ResearchIdType.SlotAutoGold2,
                        ResearchIdType.SlotAutoGold3,
                        ResearchIdType.SlotAutoGold4,
                        ResearchIdType.SlotAutoGold5,
                        ResearchIdType.SlotAutoGold6
                    };
                    break;
                case ItemRoleType.Iron:
                    array = new[]
                    {
                        ResearchIdType.IronServantSlotAuto,
                        ResearchIdType.IronServantSlotAuto2,
                        ResearchIdType.IronServantSlotAuto3,
                        ResearchIdType.IronServantSlotAuto4,
                        ResearchIdType.IronServantSlotAuto5,
                        ResearchIdType.IronServantSlotAuto6
                    };
                    break;
                case ItemRoleType.Seed:
                    array = new[]
                    {
                        ResearchIdType.SeedServantSlotAuto,
                        ResearchIdType.SeedServantSlotAuto2,
                        ResearchIdType.SeedServantSlotAuto3,
                        ResearchIdType.SeedServantSlotAuto4,
                        ResearchIdType.SeedServantSlotAuto5,
                        ResearchIdType.SeedServantSlotAuto6
                    };
                    break;
                case ItemRoleType.Stone:
                    array = new[]
                    {
                        ResearchIdType.StoneServantSlotAuto,
                        ResearchIdType.StoneServantSlotAuto2,
                        ResearchIdType.StoneServantSlotAuto3,
                        ResearchIdType.StoneServantSlotAuto4,
                        ResearchIdType.StoneServantSlotAuto5,
                        ResearchIdType.StoneServantSlotAuto6
                    };
                    break;
                case ItemRoleType.TraceA:
                    array = new[]
                    {
                        ResearchIdType.TraceAServantSlotAuto,
                        ResearchIdType.TraceAServantSlotAuto2,
                        ResearchIdType.TraceAServantSlotAuto3,
                        ResearchIdType.TraceAServantSlotAuto4,
                        ResearchIdType.TraceAServantSlotAuto5,
                        ResearchIdType.TraceAServantSlotAuto6
                    };
                    break;
                case ItemRoleType.Tree:
                    array = new[]
                    {
                        ResearchIdType.TreeServantSlotAuto,
                        ResearchIdType.TreeServantSlotAuto2,
                        ResearchIdType.TreeServantSlotAuto3,
                        ResearchIdType.TreeServantSlotAuto4,
                        ResearchIdType.TreeServantSlotAuto5,
                        ResearchIdType.TreeServantSlotAuto6
                    };
                    break;
                case ItemRoleType.Wood:
                    array = new[]
                    {
                        ResearchIdType.WoodServantSlotAuto,
                        ResearchIdType.WoodServantSlotAuto2,
                        ResearchIdType.WoodServantSlotAuto3,
                        ResearchIdType.WoodServantSlotAuto4,
                        ResearchIdType.WoodServantSlotAuto5,
                        ResearchIdType.WoodServantSlotAuto6
                    };
                    break;
            }
            return array[index];
        }

        /// <summary>
        /// Keeps the floating copy built in OnDragBegin under the mouse while the pointer reports a
        /// drag in progress.
        /// </summary>
        public void OnDrag(BaseEventData e)
        {
            var data = e as PointerEventData;

            if (data.dragging)
            {
                _imitationForDragging.transform.position = Input.mousePosition;
            }
        }

        /// <summary>
        /// Builds a floating copy of the dragged slot image, sized and drawn like the original.
        /// OnDrag moves this copy and OnDragEnd destroys it.
        /// </summary>
        public void OnDragBegin(BaseEventData e)
        {
            PointerEventData data = e as PointerEventData;

            // Create an image for the dragging.
            var imitation = new GameObject("ImitationForDragging");
            // Parenting to this slot with worldPositionStays false puts the copy at the slot's
            // origin. Moving it to a canvas then keeps that world position and makes it the
            // canvas's last child, so it is drawn over the other slots.
            imitation.transform.SetParent(transform, false);
            imitation.transform.SetParent(Canvas.FindObjectOfType<Canvas>().transform);

            // Adjust the size of it to the original one.
            var rt = imitation.AddComponent<RectTransform>();
            rt.sizeDelta = data.pointerDrag.GetComponent<RectTransform>().sizeDelta;

            // Set the sprite same as the original.
            var image = imitation.AddComponent<Image>();
            image.overrideSprite = data.pointerDrag.GetComponent<Image>().overrideSprite;

            // The copy must not take raycasts. Otherwise the pointer on release would hit the copy
            // instead of the slot below it, and the drop would find no target.
            image.raycastTarget = false;
            image.type = Image.Type.Sliced;

            _imitationForDragging = imitation;
        }

        /// <summary>
        /// Completes a drag. After the copy is destroyed, it stops unless the pointer was released
        /// over a different ServantEntity. It then checks that each slot's level can hold the
        /// servant moving into it, writes the move into the owner's command and swaps the two
        /// slots' servants on screen.
        /// </summary>
        public void OnDragEnd(BaseEventData e)
        {
            // The copy is destroyed before any early return, so a cancelled or invalid drop leaves
            // no stray image.
            if (_imitationForDragging != null)
            {
                Destroy(_imitationForDragging);
            }

            var data = e as PointerEventData;

            if (!data.dragging)
            {
                return;
            }

            if (data.pointerEnter == null)
            {
                return;
            }

            // Releasing over the dragged object itself is not a move.
            if (data.pointerEnter == data.pointerDrag)
            {
                return;
            }

            // GetComponentInParent also checks the hit object itself, so a drop on the slot root
            // or on any of its children finds that slot.
            var entity = data.pointerEnter.GetComponentInParent<ServantEntity>();

            // A drop back onto this slot, or onto one of its own children, moves nothing.
            if (entity == null || entity == this)
            {
                return;
            }

            var research = CharacterManager.Me.ResearchCenter.Active;

            // The target slot's level must be at least the moving servant's level; a level-3
            // servant dropped on a level-2 slot shows the first guide notice and nothing moves.
            // The level comes from the resource-slot table of the target's own resource and index.
            if (research.GetLevel(entity.GetResourceServantSlotIdFromIndex()) < _activeServant.Record.Level)
            {
                NoticeBoxPanel.Show(LocaleStringManager.Table["$c_servantmoveguide1"], 3.0F, true);
                return;
            }

            // When the target is occupied, its servant moves back here, so this slot's level must
            // in turn cover that servant's level.
            if (entity._activeServant != null)
            {
                if (research.GetLevel(GetResourceServantSlotIdFromIndex(_index)) < entity._activeServant.Record.Level)
                {
                    NoticeBoxPanel.Show(LocaleStringManager.Table["$c_servantmoveguide2"], 3.0F, true);
                    return;
                }
            }

            // The command names the moving servant, the target's lower-cased resource as object
            // key and the target's index; a drop on the third Iron slot sends "iron" and 2.
            _activeServant.Owner.Command.ServantExchangerInstanceId = _activeServant.Record.InstanceId;
            _activeServant.Owner.Command.ServantExchangerObjectKey = entity._resource.ToString().ToLower();
            _activeServant.Owner.Command.ServantExchangerSlotNumber = entity._index;

            // The target's servant must be captured before its ActiveServant is replaced, or it
            // would be lost for the swap back.
            var swapped = entity._activeServant;
            entity.ActiveServant = _activeServant;
            entity.Activate();

            // This slot takes the target's servant, if any. Clearing it detaches its handlers and
            // runs nothing else, so drawing stops and the empty group is switched on by hand.
            Drawing = false;
            ActiveServant = swapped;

            // The empty look is applied first. When a servant came back, Activate then hides the
            // empty group and shows the working one.
            foreach (var o in _forEmpty)
            {
                o.SetActive(true);
            }
            foreach (var o in _forWorking)
            {
                o.SetActive(false);
            }
            if (swapped != null)
            {
                Activate();
            }

            // Play sound of change the object key of a servant.
            AudioManager.PlayFx("AudioSource/SlotMove");
        }

        /// <summary>
        /// Opens the slot info window for the first true role flag. The converter and resource
        /// windows also receive the resource and the research id that unlocks this slot.
        /// </summary>
        public void OnEmptyButtonClick()
        {
            if (_role._convert)
            {
                MainLoop.FindWindow<ConvertServantSlotInfoWindow>().Show(_resource, GetConverterServantSlotIdFromIndex(),
                    _index);
            }
            else if (_role._product)
            {
                MainLoop.FindWindow<ProductServantSlotInfoWindow>().Show(_index);
            }
            else if (_role._research)
            {
                MainLoop.FindWindow<ResearchServantSlotInfoWindow>().Show(_index);
            }
            else if (_role._resource)
            {
                MainLoop.FindWindow<ResourceServantSlotInfoWindow>().Show(_resource,
                    GetResourceServantSlotIdFromIndex(), _index);
            }
        }

        /// <summary>
        /// Opens the lock info window for the first true role flag; the converter and resource
        /// windows also receive the resource.
        /// </summary>
        public void OnLockButtonClick()
        {
            if (_role._convert)
            {
                MainLoop.FindWindow<ConvertServantLockInfoWindow>().Show(_resource);
            }
            else if (_role._product)
            {
                MainLoop.FindWindow<ProductServantLockInfoWindow>().Show();
            }
            else if (_role._research)
            {
                MainLoop.FindWindow<ResearchServantLockInfoWindow>().Show();
            }
            else if (_role._resource)
            {
                MainLoop.FindWindow<ResourceServantLockInfoWindow>().Show(_resource);
            }
        }

        /// <summary>
        /// An occupied slot's main button opens the same info window as the empty-slot button.
        /// </summary>
        public void OnMainButtonClick()
        {
            OnEmptyButtonClick();
        }

        /// <summary>
        /// Writes a pause request for this slot's servant into the player's command. The pause and
        /// resume buttons are switched only by Activate from Record.Paused, not here.
        /// </summary>
        public void OnPauseButtonClick()
        {
            CharacterManager.Me.Command.ServantPause = true;
            CharacterManager.Me.Command.ServantPauseInstanceId = _activeServant.Record.InstanceId;
        }

        /// <summary>
        /// Writes the same command fields, with ServantPause false.
        /// </summary>
        public void OnResumeButtonClick()
        {
            CharacterManager.Me.Command.ServantPause = false;
            CharacterManager.Me.Command.ServantPauseInstanceId = _activeServant.Record.InstanceId;
        }

        /// <summary>
        /// Refreshes the slot in four steps: find the servant for the role, show the occupied, open
        /// or locked look, set the frame by slot level, then recompute the lack notices.
        /// </summary>
        protected override void OnUpdate()
        {
            if (_role._convert)
            {
                ActiveServant = CharacterManager.Me.ServantCenter.FindByRole(ServantRoleType.Leader,
                    _resource.ToString().ToLower(), _index);
            }
            else if (_role._product)
            {
                // With no active recipe the product lookup is skipped, and the servant bound
                // earlier stays.
                var recipe = CharacterManager.Me.RecipeCenter.Active;
                if (recipe != null)
                {
                    ActiveServant = recipe.ServantCenter.FindHiredBySlotNumber(_index);
                }
            }
            else if (_role._research)
            {
                ActiveServant = CharacterManager.Me.ServantCenter.FindByRole(ServantRoleType.Employee, "rp", _index);
            }
            else if (_role._resource)
            {
                ActiveServant = CharacterManager.Me.ServantCenter.FindByRole(ServantRoleType.ResourceItem,
                    _resource.ToString().ToLower(), _index);
            }

            if (_activeServant != null)
            {
                Activate();
            }
            else
            {
                if (_role._convert)
                {
                    var research = CharacterManager.Me.ResearchCenter.Active;
                    if (research.IsUnlock(GetConverterServantSlotIdFromIndex()))
                    {
                        SetUnlockUi();
                    }
                    else
                    {
                        // A locked slot shows its lock objects only when the slot before it is
                        // open, so only the next slot to buy looks purchasable; the first slot has
                        // none before it, which counts as open.
                        SetLockUi(_index == 0 || research.IsUnlock(GetConverterServantSlotIdFromIndex(_index - 1)));
                    }
                }
                else if (_role._product)
                {
                    var recipe = CharacterManager.Me.RecipeCenter.Active;
                    if (recipe != null && recipe.ServantCenter.IsUnlock(_index))
                    {
                        SetUnlockUi();
                    }
                    else
                    {
                        // Product slots take both unlock checks from the active recipe's servant
                        // center. With no active recipe, the lock and empty objects both stay
                        // hidden.
                        SetLockUi(recipe != null && recipe.ServantCenter.IsUnlock(_index - 1));
                    }
                }
                else if (_role._research)
                {
                    var research = CharacterManager.Me.ResearchCenter.Active;
                    // Research slots unlock by research-point slot index rather than through a
                    // research id table.
                    if (research.IsRPointUnlock(_index))
                    {
                        SetUnlockUi();
                    }
                    else
                    {
                        SetLockUi(research.IsRPointUnlock(_index - 1));
                    }
                }
                else if (_role._resource)
                {
                    var research = CharacterManager.Me.ResearchCenter.Active;
                    if (research.IsUnlock(GetResourceServantSlotIdFromIndex()))
                    {
                        SetUnlockUi();
                    }
                    else
                    {
                        SetLockUi(_index == 0 || research.IsUnlock(GetResourceServantSlotIdFromIndex(_index - 1)));
                    }
                }

                // Neither SetUnlockUi nor SetLockUi touches the working group, so it is hidden
                // here for every slot without a servant.
                foreach (var o in _forWorking)
                {
                    o.SetActive(false);
                }
            }

            if (_role._convert)
            {
                var research = CharacterManager.Me.ResearchCenter.Active;
                SlotLevel = research.GetLevel(GetConverterServantSlotIdFromIndex());
            }
            else if (_role._product)
            {
                var recipe = CharacterManager.Me.RecipeCenter.Active;
                if (recipe != null)
                {
                    // Product slot levels come from the active recipe record, indexed by slot;
                    // without a recipe the frame keeps its last sprite.
                    SlotLevel = recipe.Record.ServantSlotLevels[_index];
                }
            }
            else if (_role._research)
            {
                var research = CharacterManager.Me.ResearchCenter.Active;
                SlotLevel = research.GetRPointLevel(_index);
            }
            else if (_role._resource)
            {
                var research = CharacterManager.Me.ResearchCenter.Active;
                SlotLevel = research.GetLevel(GetResourceServantSlotIdFromIndex());
            }

            // This runs after the servant lookup, so the notices reflect the servant bound in this
            // update.
            UpdateLackButtons();
        }

        /// <summary>
        /// Fills the gauge with the share of the work interval that has passed. Start T, next work
        /// T+10 s and now T+4 s give 4000/10000 = 0.4. The clamp holds the fill at 0 before the
        /// start and at 1 once the next work time is past.
        /// </summary>
        private void ServantEntity_OnDraw()
        {
            var now = TimeHelper.Now;

            _gaugeImage.fillAmount =
                Mathf.Clamp((float) (now - _startTime).TotalMilliseconds/(float) (_nextTime - _startTime).TotalMilliseconds, 0.0F, 1.0F);
        }

        /// <summary>
        /// GetComponentsInChildren without includeInactive skips buttons on inactive objects, so
        /// buttons in groups hidden at that moment are not passed on.
        /// </summary>
        private void ServantEntity_OnStart()
        {
            // Register click sound's settings of all of buttons.
            AudioManager.RegisterAllButtonClickSound(GetComponentsInChildren<Button>());
        }

        /// <summary>
        /// Shows the locked look: the slot frame and empty group are hidden, and the lock group
        /// appears only when previousUnlock is true. A locked slot behind another locked slot
        /// therefore shows nothing.
        /// </summary>
        private void SetLockUi(bool previousUnlock)
        {
            _slotImage.gameObject.SetActive(false);

            foreach (var o in _forEmpty)
            {
                o.SetActive(false);
            }

            if (previousUnlock)
            {
                foreach (var o in _forLock)
                {
                    o.SetActive(true);
                }
            }
            else
            {
                foreach (var o in _forLock)
                {
                    o.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows an open slot with no servant: frame and empty group on, lock group off. The
        /// working group is left for OnUpdate to hide.
        /// </summary>
        private void SetUnlockUi()
        {
            _slotImage.gameObject.SetActive(true);

            foreach (var o in _forEmpty)
            {
                o.SetActive(true);
            }
            foreach (var o in _forLock)
            {
                o.SetActive(false);
            }
        }

        /// <summary>
        /// Decides whether the gold and stock shortage notices show for the bound servant.
        /// </summary>
        private void UpdateLackButtons()
        {
            // Both notices are hidden first, so every early return below leaves them hidden.
            if (_goldLackNoticeButton != null)
            {
                _goldLackNoticeButton.SetActive(false);
            }

            if (_stockLackNoticeButton != null)
            {
                _stockLackNoticeButton.SetActive(false);
            }

            // The notices can only appear for a servant that is bound, not paused, not working and
            // assigned to the active recipe's key.
            if (_activeServant == null)
            {
                return;
            }

            if (_activeServant.Record.Paused)
            {
                return;
            }

            if (_activeServant.Working)
            {
                return;
            }

            var recipe = CharacterManager.Me.RecipeCenter.Active;

            if (recipe == null)
            {
                return;
            }

            if (_activeServant.Record.ObjectKey != recipe.Record.Key)
            {
                return;
            }

            if (_goldLackNoticeButton != null)
            {
                // The gold notice shows when the owner cannot cover the servant's Fuel amount.
                _goldLackNoticeButton.SetActive(!_activeServant.Owner.ItemCenter.HasGold(_activeServant.Record.Fuel));
            }

            if (_stockLackNoticeButton != null)
            {
                // Collecting servants need a sellable item of their key, and Transferring servants
                // a suppliable one, both taken from FindByKeyOverLevel with level 1. The notice
                // shows when no such item exists, and other roles never show it.
                if (_activeServant.Record.Role == ServantRoleType.Collecting)
                {
                    var items = _activeServant.Owner.ItemCenter.FindByKeyOverLevel(_activeServant.Record.ObjectKey, 1);
                    _stockLackNoticeButton.SetActive(!items.Any(item => item.Sellable));
                }
                else if (_activeServant.Record.Role == ServantRoleType.Transferring)
                {
                    var items = _activeServant.Owner.ItemCenter.FindByKeyOverLevel(_activeServant.Record.ObjectKey, 1);
                    _stockLackNoticeButton.SetActive(!items.Any(item => item.Suppliable));
                }
                else
                {
                    _stockLackNoticeButton.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Role switches for a slot; Serializable lets Unity show and store them on the
        /// ServantEntity in the inspector.
        /// </summary>
        [Serializable]
        public class Flag
        {
            public bool _convert;
            public bool _product;
            public bool _research;
            public bool _resource;
        }
    }
}
