/*
 * Runs one character's current job (convert, forge, gather, research, sell or supply) as a
 * scheduled task that alternates with a request and reply handshake. A RequestStart method records
 * the target, writes the wanted behavior and key to the owner's Command and sets _waiting;
 * ReceiveReply clears it. Start and Continue then take the resource lockers for the record's
 * behavior and register the task for the record's behavior time. Tick raises a completion flag on
 * the Command and waits again. RequestStop releases the lockers, unregisters the task and asks for
 * Rest.
 */
using System;
using Assets.Script.Core;
using Assets.Script.DataType;

namespace Assets.Script.Client
{
    public class CharacterAction : ScheduledTask
    {
        /// <summary>
        /// Item being converted, gathered, sold or supplied; null for forge and research.
        /// RequestStop and Continue release its locker.
        /// </summary>
        private Item _activeItem;
        /// <summary>
        /// Recipe being forged; only RequestStartForge sets it, and every other request and
        /// RequestStop clear it.
        /// </summary>
        private Recipe _activeRecipe;
        /// <summary>
        /// True only while research is the requested job; it lets Workable accept a job that has
        /// neither an item nor a recipe.
        /// </summary>
        private bool _activeResearch;
        /// <summary>
        /// Set by every successful Start, so a Continue also resets it.
        /// </summary>
        private DateTime _behaviorStartTime;
        private Character _owner;
        /// <summary>
        /// Set once a request has been written to the owner's Command and no reply has arrived.
        /// While it is set, requests and stops return early, Start does nothing and Tick keeps
        /// postponing itself.
        /// </summary>
        private bool _waiting;

        /// <summary>
        /// The task is named after the owner's tagged name, so owner.Record must already be set
        /// when this runs.
        /// </summary>
        public CharacterAction(Character owner, IReporter reporter)
            : base(owner.Record.NameWithTag, reporter)
        {
            _owner = owner;
            _waiting = false;
        }

        /// <summary>
        /// Releases the lockers held for the recorded behavior and then calls Start, which takes
        /// them again from a released state. Rest falls into the default branch and releases only
        /// an item locker, if there is one.
        /// </summary>
        public void Continue()
        {
            switch (_owner.Record.CurrentBehavior)
            {
                case CharacterBehaviorType.Convert:
                    if (_activeItem != null)
                    {
                        _activeItem.RemoveLocker(_owner);
                        _owner.ItemCenter.RemoveRPointLocker(_owner);
                    }
                    break;
                case CharacterBehaviorType.Research:
                    _owner.ItemCenter.RemoveGoldLocker(_owner);
                    break;
                case CharacterBehaviorType.Forge:
                    foreach (var material in _activeRecipe.Record.Materials)
                        _owner.ItemCenter.RemoveLockerByRole(material.ItemRole, _owner);
                    break;
                default:
                    if (_activeItem != null)
                    {
                        _activeItem.RemoveLocker(_owner);
                    }
                    break;
            }
            Start();
        }

        /// <summary>
        /// Raised at the end of a successful Start, after the lockers are taken.
        /// </summary>
        public event Action<CharacterAction> OnStart;

        /// <summary>
        /// Clears the pending flag so that the next request, stop, Start or Tick can proceed;
        /// nothing else changes.
        /// </summary>
        public void ReceiveReply()
        {
            _waiting = false;
        }

        /// <summary>
        /// Order matters. A pending request blocks everything, and a repeat of the running convert
        /// on the same item is ignored. Any current job is stopped before the item is checked, so
        /// an item that is not convertible still leaves the character stopped.
        /// </summary>
        public void RequestStartConvert(Item item)
        {
            if (_waiting)
            {
                return;
            }

            // Converting is false while InstanceKey is 0, so the same item can be requested again
            // once the task is unregistered.
            if (Converting && item == _activeItem)
            {
                return;
            }

            // This call may itself set _waiting and assign Rest to the Command; the assignments
            // below come after that.
            RequestStop();

            if (!item.Convertible)
            {
                return;
            }

            _activeItem = item;
            _activeRecipe = null;
            _activeResearch = false;

            // The Command only carries the request; the lockers are taken later, in Start.
            _owner.Command.RequestBehavior = CharacterBehaviorType.Convert;
            _owner.Command.RequestKey = item.Record.Key;

            _waiting = true;
        }

        /// <summary>
        /// Follows the same sequence as RequestStartConvert but is keyed by the recipe; only the
        /// recipe is kept, so _activeItem is cleared.
        /// </summary>
        public void RequestStartForge(Recipe recipe)
        {
            if (_waiting)
            {
                return;
            }

            if (Forging && recipe == _activeRecipe)
            {
                return;
            }

            RequestStop();

            if (!recipe.Forgeable)
            {
                return;
            }

            _activeItem = null;
            _activeRecipe = recipe;
            _activeResearch = false;

            _owner.Command.RequestBehavior = CharacterBehaviorType.Forge;
            _owner.Command.RequestKey = recipe.Record.Key;

            _waiting = true;
        }

        /// <summary>
        /// Follows the same sequence for gathering; Start takes no locker for a gather.
        /// </summary>
        public void RequestStartGather(Item item)
        {
            if (_waiting)
            {
                return;
            }

            if (Gathering && item == _activeItem)
            {
                return;
            }

            RequestStop();

            if (!item.Gatherable)
            {
                return;
            }

            _activeItem = item;
            _activeRecipe = null;
            _activeResearch = false;

            _owner.Command.RequestBehavior = CharacterBehaviorType.Gather;
            _owner.Command.RequestKey = item.Record.Key;

            _waiting = true;
        }

        /// <summary>
        /// Research has no target, so any running research is left alone, Researchable replaces the
        /// per-item check and no RequestKey is written.
        /// </summary>
        public void RequestStartResearch()
        {
            if (_waiting)
            {
                return;
            }

            if (Researching)
            {
                return;
            }

            RequestStop();

            if (!Researchable)
            {
                return;
            }

            _activeItem = null;
            _activeRecipe = null;
            _activeResearch = true;

            _owner.Command.RequestBehavior = CharacterBehaviorType.Research;

            _waiting = true;
        }

        /// <summary>
        /// Follows the same sequence for selling; Start will lock one unit of the item.
        /// </summary>
        public void RequestStartSell(Item item)
        {
            if (_waiting)
            {
                return;
            }

            if (Selling && item == _activeItem)
            {
                return;
            }

            RequestStop();

            if (!item.Sellable)
            {
                return;
            }

            _activeItem = item;
            _activeRecipe = null;
            _activeResearch = false;

            _owner.Command.RequestBehavior = CharacterBehaviorType.Sell;
            _owner.Command.RequestKey = item.Record.Key;

            _waiting = true;
        }

        /// <summary>
        /// Like the other requests, except that a stage already at full durability stops the
        /// current job, shows a localized notice and refuses the supply before the item is checked.
        /// </summary>
        public void RequestStartSupply(Item item)
        {
            if (_waiting)
            {
                return;
            }

            if (Supplying && item == _activeItem)
            {
                return;
            }

            RequestStop();

            if (_owner.StageCenter.Active.FullDurability)
            {
                NoticeBoxPanel.Show(LocaleStringManager.Table["$c_maxdurability"], 3f, true);
                return;
            }

            if (!item.Suppliable)
            {
                return;
            }

            _activeItem = item;
            _activeRecipe = null;
            _activeResearch = false;

            _owner.Command.RequestBehavior = CharacterBehaviorType.Supply;
            _owner.Command.RequestKey = item.Record.Key;

            _waiting = true;
        }

        /// <summary>
        /// Ignored while a reply is pending. Otherwise it releases the lockers matching the
        /// recorded behavior, mirroring those that Start takes, unregisters the task and forgets
        /// the target. Unless the character already rests, it also clears the owner's behavior,
        /// asks for Rest and waits for the reply. OnStop fires in either case.
        /// </summary>
        public void RequestStop()
        {
            if (_waiting)
            {
                return;
            }

            // Gather, Sell and Supply fall to the default branch and release the item's locker;
            // Rest holds none.
            switch (_owner.Record.CurrentBehavior)
            {
                case CharacterBehaviorType.Convert:
                    if (_activeItem != null)
                    {
                        _activeItem.RemoveLocker(_owner);
                        _owner.ItemCenter.RemoveRPointLocker(_owner);
                    }
                    break;
                case CharacterBehaviorType.Research:
                    _owner.ItemCenter.RemoveGoldLocker(_owner);
                    break;
                case CharacterBehaviorType.Forge:
                    if (_activeRecipe != null)
                    {
                        foreach (var material in _activeRecipe.Record.Materials)
                            _owner.ItemCenter.RemoveLockerByRole(material.ItemRole, _owner);
                    }
                    break;
                case CharacterBehaviorType.Rest:
                    break;
                default:
                    if (_activeItem != null)
                    {
                        _activeItem.RemoveLocker(_owner);
                    }
                    break;
            }

            ScheduledTaskManager.Remove(this);

            _activeItem = null;
            _activeRecipe = null;
            _activeResearch = false;

            // An already resting character gets no new Rest request and does not enter the waiting
            // state.
            if (_owner.Record.CurrentBehavior != CharacterBehaviorType.Rest)
            {
                _owner.ClearBehavior();
                _owner.Command.RequestBehavior = CharacterBehaviorType.Rest;

                _waiting = true;
            }

            if (OnStop != null)
            {
                OnStop(this);
            }
        }

        public event Action<CharacterAction> OnStop;

        /// <summary>
        /// Runs only when Workable holds; otherwise it falls back to RequestStop, which does
        /// nothing while a reply is pending. On success the task is due at the record's behavior
        /// end time, and it takes the lockers for that behavior. Convert locks ConvertUnit of the
        /// item plus the rPoint cost; forge locks each material quantity by role; research locks
        /// the gold cost; sell and supply lock one unit; gather locks nothing.
        /// </summary>
        public void Start()
        {
            if (!Workable)
            {
                RequestStop();
                return;
            }

            // The due time comes from the record; UpdateTime refreshes it later if the record
            // changes.
            Time = _owner.Record.CurrentBehaviorTime;

            ScheduledTaskManager.Add(this);

            _behaviorStartTime = TimeHelper.Now;

            switch (_owner.Record.CurrentBehavior)
            {
                case CharacterBehaviorType.Convert:
                    _activeItem.AddLocker(_owner, GameDataManager.Record.ConvertUnit);
                    _owner.ItemCenter.AddRPointLocker(_owner, GameDataManager.Record.ConvertCostAsRPoint);
                    break;
                case CharacterBehaviorType.Forge:
                    foreach (var material in _activeRecipe.Record.Materials)
                        _owner.ItemCenter.AddLockerByRole(material.ItemRole, _owner, material.Quantity);
                    break;
                case CharacterBehaviorType.Gather:
                    break;
                case CharacterBehaviorType.Rest:
                    // Workable already returns false for Rest, so Start never reaches this branch.
                    throw new ArgumentOutOfRangeException();
                case CharacterBehaviorType.Research:
                    _owner.ItemCenter.AddGoldLocker(_owner, GameDataManager.Record.ResearchCostAsGold);
                    break;
                case CharacterBehaviorType.Sell:
                    _activeItem.AddLocker(_owner, 1L);
                    break;
                case CharacterBehaviorType.Supply:
                    _activeItem.AddLocker(_owner, 1L);
                    break;
                default:
                    throw new NotImplementedException();
            }

            if (OnStart != null)
            {
                OnStart(this);
            }
        }

        /// <summary>
        /// While a reply is pending, each call moves Time 0.3 s later (from t to t+0.3 s) and
        /// returns false. Otherwise it raises the completion flag for the recorded behavior on the
        /// Command, enters the waiting state and returns true.
        /// </summary>
        public override bool Tick()
        {
            if (_waiting)
            {
                Time = Time.AddSeconds(0.3);
                return false;
            }

            switch (_owner.Record.CurrentBehavior)
            {
                case CharacterBehaviorType.Convert:
                    _owner.Command.ItemConverting = true;
                    break;
                case CharacterBehaviorType.Forge:
                    _owner.Command.ItemForging = true;
                    break;
                case CharacterBehaviorType.Gather:
                    _owner.Command.ItemGathering = true;
                    break;
                case CharacterBehaviorType.Rest:
                    throw new ArgumentOutOfRangeException();
                case CharacterBehaviorType.Research:
                    _owner.Command.ItemResearching = true;
                    break;
                case CharacterBehaviorType.Sell:
                    _owner.Command.ItemSelling = true;
                    break;
                case CharacterBehaviorType.Supply:
                    _owner.Command.ItemSupplying = true;
                    break;
                default:
                    throw new NotImplementedException();
            }

            _waiting = true;

            return true;
        }

        /// <summary>
        /// Acts only while Working: it copies the record's behavior end time into Time and notifies
        /// OnUpdateTime listeners.
        /// </summary>
        public void UpdateTime()
        {
            if (!Working)
            {
                return;
            }

            Time = _owner.Record.CurrentBehaviorTime;

            if (OnUpdateTime != null)
            {
                OnUpdateTime(this);
            }
        }

        public event Action<CharacterAction> OnUpdateTime;

        public Item ActiveItem
        {
            get
            {
                return _activeItem;
            }
        }

        /// <summary>
        /// Local clock time of the last successful Start, not a value taken from the record.
        /// </summary>
        public DateTime BehaviorStartTime
        {
            get
            {
                return _behaviorStartTime;
            }
        }

        /// <summary>
        /// Like the other private -ing checks, this is false whenever InstanceKey is 0, whatever
        /// the record says.
        /// </summary>
        private bool Converting
        {
            get
            {
                if (InstanceKey == 0)
                {
                    return false;
                }
                return _owner.Record.CurrentBehavior == CharacterBehaviorType.Convert;
            }
        }

        private bool Forging
        {
            get
            {
                if (InstanceKey == 0)
                {
                    return false;
                }
                return _owner.Record.CurrentBehavior == CharacterBehaviorType.Forge;
            }
        }

        private bool Gathering
        {
            get
            {
                if (InstanceKey == 0)
                {
                    return false;
                }
                return _owner.Record.CurrentBehavior == CharacterBehaviorType.Gather;
            }
        }

        public Character Owner
        {
            get
            {
                return _owner;
            }
        }

        /// <summary>
        /// True when the owner's gold covers ResearchCostAsGold; used both before requesting and in
        /// Workable.
        /// </summary>
        public bool Researchable
        {
            get
            {
                return _owner.ItemCenter.HasGold(GameDataManager.Record.ResearchCostAsGold);
            }
        }

        private bool Researching
        {
            get
            {
                if (InstanceKey == 0)
                {
                    return false;
                }
                return _owner.Record.CurrentBehavior == CharacterBehaviorType.Research;
            }
        }

        private bool Selling
        {
            get
            {
                if (InstanceKey == 0)
                {
                    return false;
                }
                return _owner.Record.CurrentBehavior == CharacterBehaviorType.Sell;
            }
        }

        private bool Supplying
        {
            get
            {
                if (InstanceKey == 0)
                {
                    return false;
                }
                return _owner.Record.CurrentBehavior == CharacterBehaviorType.Supply;
            }
        }

        /// <summary>
        /// Returns the item name first, then the recipe name. With neither set, as during research,
        /// the getter throws.
        /// </summary>
        public string TargetName
        {
            get
            {
                if (_activeItem != null)
                {
                    return _activeItem.DisplayName;
                }

                if (_activeRecipe != null)
                {
                    return _activeRecipe.FullName;
                }

                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Checks, in order: no pending reply, owner alive, some target set, the behavior's own
        /// eligibility, and a behavior end time that has not yet passed. For example, with the end
        /// time one second before TimeHelper.Now it returns false, and Start stops the job instead
        /// of scheduling it.
        /// </summary>
        private bool Workable
        {
            get
            {
                if (_waiting)
                {
                    return false;
                }

                if (!_owner.Record.Alive)
                {
                    return false;
                }

                // Research has no item or recipe, so _activeResearch counts as its target here.
                if (_activeItem == null && (_activeRecipe == null && !_activeResearch))
                {
                    return false;
                }

                switch (_owner.Record.CurrentBehavior)
                {
                    case CharacterBehaviorType.Convert:
                        if (!_activeItem.Convertible)
                        {
                            return false;
                        }
                        break;
                    case CharacterBehaviorType.Forge:
                        if (!_activeRecipe.Forgeable)
                        {
                            return false;
                        }
                        break;
                    case CharacterBehaviorType.Gather:
                        if (!_activeItem.Gatherable)
                        {
                            return false;
                        }
                        break;
                    case CharacterBehaviorType.Rest:
                        return false;
                    case CharacterBehaviorType.Research:
                        if (!Researchable)
                        {
                            return false;
                        }
                        break;
                    case CharacterBehaviorType.Sell:
                        if (!_activeItem.Sellable)
                        {
                            return false;
                        }
                        break;
                    case CharacterBehaviorType.Supply:
                        // Supply is refused once the active stage is at full durability, matching
                        // the check in RequestStartSupply.
                        if (_owner.StageCenter.Active.FullDurability)
                        {
                            return false;
                        }
                        if (!_activeItem.Suppliable)
                        {
                            return false;
                        }
                        break;
                    default:
                        throw new NotImplementedException();
                }

                // A behavior time equal to Now still counts as workable.
                if (_owner.Record.CurrentBehaviorTime < TimeHelper.Now)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// True while InstanceKey is non-zero and the record shows any behavior other than Rest;
        /// this gates UpdateTime.
        /// </summary>
        public bool Working
        {
            get
            {
                return InstanceKey != 0 && _owner.Record.CurrentBehavior != CharacterBehaviorType.Rest;
            }
        }
    }
}
