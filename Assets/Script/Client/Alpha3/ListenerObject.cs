/*
 * Flags subscribed UI components as dirty when game managers report a change, and runs each
 * component's redraw later in its own Update. The static constructor ties each manager event to
 * one bit. Mark walks the shared list of enabled listeners and flags those whose mask holds that
 * bit. The base also raises per-frame and per-second events and relays the lifecycle messages to
 * subclasses as events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    /// <summary>
    /// Base of the UI pieces that redraw from game state. A switch subscribes the piece to a
    /// manager's changes; OnUpdate then runs once, in the piece's next Update, while it is enabled
    /// and the game is Ready. Subclasses set their switches in their own Awake, so this base uses
    /// only the other messages.
    /// </summary>
    public abstract class ListenerObject : MonoBehaviour
    {
        /// <summary>
        /// Each source is its own bit, so one mask can hold any set of subscriptions; the 18
        /// sources use bits 0 to 17.
        /// </summary>
        [Flags]
        enum Source
        {
            ActiveRecipe = 1 << 0, Character = 1 << 1, CharacterSearch = 1 << 2, DefenseQuest = 1 << 3,
            DeliveryQuest = 1 << 4, Goods = 1 << 5, Guild = 1 << 6, GuildRequest = 1 << 7, GuildSearch = 1 << 8,
            Item = 1 << 9, ItemPrice = 1 << 10, Recipe = 1 << 11, Repair = 1 << 12, Research = 1 << 13,
            Servant = 1 << 14, Stage = 1 << 15, TimeMachine = 1 << 16, User = 1 << 17
        }

        /// <summary>
        /// Shared by all subclasses; a listener is in it only while enabled, added in OnEnable and
        /// removed in OnDisable.
        /// </summary>
        static readonly List<ListenerObject> _enabled = new List<ListenerObject>();
        /// <summary>
        /// Set by Mark or OnEnable and cleared in Update just before OnUpdate, so several changes
        /// within one frame give a single redraw.
        /// </summary>
        bool _dirty;
        /// <summary>
        /// The Time.time from which OnTick may run again; since it starts at 0, the first tick
        /// comes in the first ready Update.
        /// </summary>
        float _nextTick;
        Source _sources;

        /// <summary>
        /// The static constructor runs once, before the first use of the type, and its handlers
        /// stay subscribed for the whole run.
        /// </summary>
        static ListenerObject()
        {
            // Other players' records count too: guild members and searched guilds are shown.
            CharacterManager.OnRecordChanged += (t, mine) => Mark(Source.Character);
            CharacterManager.OnSearchResultUpdated += t => Mark(Source.CharacterSearch);
            DefenseQuestManager.OnRecordChanged += (t, mine) => Mark(Source.DefenseQuest);
            DeliveryQuestManager.OnRecordChanged += (t, mine) => Mark(Source.DeliveryQuest);
            GoodsManager.OnRecordChanged += (t, mine) => Mark(Source.Goods);
            GuildManager.OnRecordChanged += (t, mine) => Mark(Source.Guild);
            GuildManager.OnSearchResultUpdated += t => Mark(Source.GuildSearch);
            GuildRequestManager.OnRecordChanged += (t, mine) => Mark(Source.GuildRequest);
            ItemManager.OnRecordChanged += (t, mine) => Mark(Source.Item);
            ItemPriceManager.OnRecordChanged += (t, mine) => Mark(Source.ItemPrice);
            RecipeManager.OnActiveRecipeChanged += (t, mine) => Mark(Source.ActiveRecipe);
            RecipeManager.OnRecordChanged += (t, mine) => Mark(Source.Recipe);
            RepairManager.OnRecordChanged += (t, mine) => Mark(Source.Repair);
            ResearchManager.OnRecordChanged += (t, mine) => Mark(Source.Research);
            ServantManager.OnRecordChanged += (t, mine) => Mark(Source.Servant);
            StageManager.OnRecordChanged += (t, mine) => Mark(Source.Stage);
            TimeMachineManager.OnRecordChanged += (t, mine) => Mark(Source.TimeMachine);
            UserManager.OnRecordChanged += (t, mine) => Mark(Source.User);
        }

        /// <summary>
        /// Only sets flags; the redraw waits for each listener's own Update.
        /// </summary>
        static void Mark(Source source)
        {
            foreach (var listener in _enabled)
            {
                // The AND is nonzero when the listener's mask holds this source; for example, a
                // mask of Character|Item (2|512 = 514) matches Item (512).
                if ((listener._sources & source) != 0)
                    listener._dirty = true;
            }
        }

        void Listen(Source source, bool value)
        {
            // True ORs the bit in and false clears it, so repeating either leaves the mask
            // unchanged.
            _sources = value ? _sources | source : _sources & ~source;
        }

        protected bool ActiveRecipeListening { set => Listen(Source.ActiveRecipe, value); }
        protected bool CharacterListening { set => Listen(Source.Character, value); }
        protected bool CharacterSearchListening { set => Listen(Source.CharacterSearch, value); }
        protected bool DefenseQuestListening { set => Listen(Source.DefenseQuest, value); }
        protected bool DeliveryQuestListening { set => Listen(Source.DeliveryQuest, value); }
        protected bool GoodsListening { set => Listen(Source.Goods, value); }
        protected bool GuildListening { set => Listen(Source.Guild, value); }
        protected bool GuildRequestListening { set => Listen(Source.GuildRequest, value); }
        protected bool GuildSearchListening { set => Listen(Source.GuildSearch, value); }
        protected bool ItemListening { set => Listen(Source.Item, value); }
        protected bool ItemPriceListening { set => Listen(Source.ItemPrice, value); }
        protected bool RecipeListening { set => Listen(Source.Recipe, value); }
        protected bool RepairListening { set => Listen(Source.Repair, value); }
        protected bool ResearchListening { set => Listen(Source.Research, value); }
        protected bool ServantListening { set => Listen(Source.Servant, value); }
        protected bool StageListening { set => Listen(Source.Stage, value); }
        protected bool TimeMachineListening { set => Listen(Source.TimeMachine, value); }
        protected bool UserListening { set => Listen(Source.User, value); }

        /// <summary>
        /// OnDraw is raised every frame while set.
        /// </summary>
        protected bool Drawing { get; set; }

        /// <summary>
        /// OnTick is raised once a second while set.
        /// </summary>
        protected bool Ticking { get; set; }

        protected event Action OnDestroying;
        protected event Action OnDisabled;
        protected event Action OnDraw;
        protected event Action OnEnabled;
        protected event Action OnStart;
        protected event Action OnTick;

        protected abstract void OnUpdate();

        private void OnDestroy()
        {
            OnDestroying?.Invoke();
        }

        private void OnDisable()
        {
            // Mark skips listeners not in the list, so changes made while disabled are not queued;
            // OnEnable makes up for this by marking the listener dirty.
            _enabled.Remove(this);
            OnDisabled?.Invoke();
        }

        private void OnEnable()
        {
            _enabled.Add(this);
            OnEnabled?.Invoke();
            // Deferred to Update: a new list entry gets its data only after it is enabled.
            _dirty = true;
        }

        private void Start()
        {
            OnStart?.Invoke();
        }

        private void Update()
        {
            // While the game is not Ready, the dirty flag stays set, so the pending OnUpdate runs
            // on the first ready frame; draw and tick events are skipped until then.
            if (!GameStateHelper.Ready)
                return;

            if (_dirty)
            {
                _dirty = false;
                OnUpdate();
            }
            if (Drawing)
                OnDraw?.Invoke();
            if (Ticking && Time.time >= _nextTick)
            {
                // The next tick is timed from this frame, so a late frame delays later ticks
                // instead of causing catch-up ticks.
                _nextTick = Time.time + 1;
                OnTick?.Invoke();
            }
        }
    }
}
