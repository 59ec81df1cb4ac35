namespace Assets.Script.Client.Alpha3 {
    using Assets.Script.DataType;
    using System;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    
    
    /// <summary>
    /// Enables its button only while the player holds at least the cost in the given asset role and
    /// any extra condition agrees.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class AssetButtonUpdater : ListenerObject {
        
        public ItemRoleType _assetType;
        
        private string _quantityPostfix = string.Empty;
        
        private long _previousQuantity;
        
        public long _quantity;
        
        public Text _quantityText;
        
        protected override void OnUpdate() {
            // A cost of zero or less shows the localized free label instead of a number.
            this._quantityText.text = (_quantity > 0) ? _quantity.ToString("N0") : LocaleStringManager.Table["$c_costfree"];
            this._quantityText.text += _quantityPostfix;
            // Sums every held item of the asset role, so the currency may be split across several
            // stacks.
            long assets = CharacterManager.Me.ItemCenter.FindAllByRole(_assetType).Sum(t => t.Quantity);
            // With no handler subscribed the condition counts as met; with several handlers only
            // the last one's result is used.
            bool flag = (this.OnCondition == null) ? true : this.OnCondition();
            bool enough = ((assets >= _quantity) 
                        && flag);
            GetComponent<Button>().interactable = enough;
            // Short of the cost, the label turns orange-red (255, 45, 0).
            this._quantityText.color = (enough ? Color.black : new Color(((float)(255)) / 255, ((float)(45)) / 255, ((float)(0)) / 255));
        }
        
        public event Func<bool> OnCondition;
        
        public long Quantity {
            set {
                this._quantity = value;
                // Refreshes only when the cost changes, so setting the same value again each frame
                // costs nothing.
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
    
    
    public class Background : MonoBehaviour {
        
        public void OnClick() {
        }
    }
    
    
    /// <summary>
    /// Chooses between combat, town and shop music from the quest, alive and shop window state,
    /// with the set flags keeping a track from restarting on every update.
    /// </summary>
    public class BgmPlayer : ListenerObject {
        
        private bool _shopping;
        
        private bool _combatSet;
        
        private bool _mainSet;
        
        private bool _shopSet;
        
        private void Awake() {
            this.CharacterListening = true;
            this.DefenseQuestListening = true;
            // Unsubscribing from the static shop events on destroy keeps them from calling into a
            // destroyed player.
            this.OnDestroying += this.BgmPlayer_OnDestroying;
            GameStateHelper.OnShopWindowClosed += this.GameStateHelper_OnShopWindowClosed;
            GameStateHelper.OnShopWindowOpen += this.GameStateHelper_OnShopWindowOpen;
        }
        
        private void BgmPlayer_OnDestroying() {
            GameStateHelper.OnShopWindowClosed -= this.GameStateHelper_OnShopWindowClosed;
            GameStateHelper.OnShopWindowOpen -= this.GameStateHelper_OnShopWindowOpen;
        }
        
        private void GameStateHelper_OnShopWindowClosed() {
            this._shopping = false;
            this.OnUpdate();
        }
        
        private void GameStateHelper_OnShopWindowOpen() {
            this._shopping = true;
            this.OnUpdate();
        }
        
        protected override void OnUpdate() {
            if (Configuration.Music) {
                // Quest music needs both a living character and an active defense quest; otherwise
                // the shop window decides between shop music and silence.
                bool questing = (CharacterManager.Me.Record.Alive && (CharacterManager.Me.DefenseQuestCenter.Active != null));
                if (questing) {
                    this.Play();
                }
                else {
                    if (this._shopping) {
                        this.PlayShop();
                    }
                    else {
                        this.Stop();
                    }
                }
            }
            else {
                this.Stop();
            }
        }
        
        private void Play() {
            DefenseQuest quest = CharacterManager.Me.DefenseQuestCenter.Active;
            if (quest.Record.Start) {
                if (!this._combatSet) {
                    // Combat music begins at the quest's start time, DoneTime minus
                    // DurationSeconds. If that is still ahead, the switch is delayed by the
                    // remaining seconds.
                    DateTime combat = quest.Record.DoneTime.AddSeconds(-quest.Record.DurationSeconds);
                    if ((combat > TimeHelper.Now)) {
                        this.Invoke("PlayCombat", ((float)((combat - TimeHelper.Now).TotalSeconds)));
                    }
                    else {
                        this.PlayCombat();
                    }
                    // Clearing the other two flags lets the main or shop track start again once
                    // the combat phase ends.
                    this._combatSet = true;
                    this._mainSet = false;
                    this._shopSet = false;
                }
            }
            else {
                if (this._shopping) {
                    if (!this._shopSet) {
                        this.PlayShop();
                        this._combatSet = false;
                        this._mainSet = false;
                        this._shopSet = true;
                    }
                }
                else {
                    if (!this._mainSet) {
                        // Restarts the main music every 130 seconds, starting at once.
                        this.InvokeRepeating("PlayMain", 0, 130);
                        this._combatSet = false;
                        this._mainSet = true;
                        this._shopSet = false;
                    }
                }
            }
        }
        
        private void PlayCombat() {
            // Cancels the repeating main music and any pending combat switch, so town music cannot
            // return over the combat track.
            this.CancelInvoke();
            AudioManager.Stop("AudioSource/Main");
            AudioManager.Stop("AudioSource/MarketAmbient");
            AudioManager.Stop("AudioSource/Market3");
            AudioManager.PlayMusic("AudioSource/Combat");
            AudioManager.PlayMusic("AudioSource/CombatSfx");
        }
        
        private void PlayMain() {
            AudioManager.Stop("AudioSource/Combat");
            AudioManager.Stop("AudioSource/CombatSfx");
            AudioManager.Stop("AudioSource/Market3");
            AudioManager.PlayMusic("AudioSource/Main");
            AudioManager.PlayMusic("AudioSource/MarketAmbient");
        }
        
        private void PlayShop() {
            // Cancels the repeating main music and any pending combat switch, and stops combat
            // music, so only the shop track plays.
            this.CancelInvoke();
            AudioManager.Stop("AudioSource/Combat");
            AudioManager.Stop("AudioSource/CombatSfx");
            AudioManager.Stop("AudioSource/Main");
            AudioManager.Stop("AudioSource/MarketAmbient");
            AudioManager.PlayMusic("AudioSource/Market3");
        }
        
        /// <summary>
        /// Clears every pending invoke and all flags, so the next update starts its music again
        /// from scratch.
        /// </summary>
        private void Stop() {
            this.CancelInvoke();
            AudioManager.Stop("AudioSource/Combat");
            AudioManager.Stop("AudioSource/CombatSfx");
            AudioManager.Stop("AudioSource/Main");
            AudioManager.Stop("AudioSource/MarketAmbient");
            AudioManager.Stop("AudioSource/Market3");
            this._combatSet = false;
            this._mainSet = false;
            this._shopSet = false;
        }
        
        public void UpdateFlag() {
            this.OnUpdate();
        }
    }
    
    
    public class BuffSlot : MonoBehaviour {
        
        public Text _countText;
        
        private string _description;
        
        private System.DateTime _endTime;
        
        public Image _enhanceImage;
        
        public Image _iconImage;
        
        private string _iconImagePath;
        
        public GameObject _iconRoot;
        
        public Text _timeText;
        
        private event System.Action OnTimeout;
        
        /// <summary>
        /// Builds a slot under the buff or debuff bar, so a BuffStatus or DebuffStatus must already
        /// be in the scene.
        /// </summary>
        public static BuffSlot CreateNew(string iconImagePath, string description, System.DateTime endTime, bool buff, int count, bool enhanced, System.Action onTimeout = null) {
            GameObject buffSlotPrefab = null;
            if (buff) {
                buffSlotPrefab = Resources.Load<GameObject>("Alpha3Prefab/BuffSlot");
            }
            else {
                buffSlotPrefab = Resources.Load<GameObject>("Alpha3Prefab/DebuffSlot");
            }
            GameObject buffSlotObject = GameObject.Instantiate(buffSlotPrefab);
            if (buff) {
                buffSlotObject.transform.SetParent(UnityEngine.Object.FindObjectOfType<BuffStatus>().transform);
            }
            else {
                buffSlotObject.transform.SetParent(UnityEngine.Object.FindObjectOfType<DebuffStatus>().transform);
            }
            // Resets the scale after reparenting, because SetParent keeps the world scale by
            // default.
            buffSlotObject.transform.localScale = Vector3.one;
            BuffSlot slot = buffSlotObject.GetComponent<BuffSlot>();
            slot._description = description;
            if ((slot._enhanceImage != null)) {
                slot._enhanceImage.gameObject.SetActive(enhanced);
            }
            if ((onTimeout != null)) {
                slot.OnTimeout += onTimeout;
            }
            // The count and icon are set before the slot is returned, and a new end time starts
            // the countdown.
            slot.Count = count;
            slot.EndTime = endTime;
            slot.IconImagePath = iconImagePath;
            return slot;
        }
        
        public void OnClick() {
            NoticeBoxPanel.Show(this._description, 3, true);
        }
        
        private void OnTime() {
            System.DateTime now = TimeHelper.Now;
            System.TimeSpan delta = (this._endTime - now);
            // Under one hour the time reads as minutes and seconds, such as 59:59. At one hour or
            // more it reads as hours and minutes, such as 2h 5m. A negative delta is clamped to
            // 00:00.
            if ((delta.TotalHours < 1)) {
                DateTime remainTime = new System.DateTime(Math.Max(delta.Ticks, 0));
                this._timeText.text = remainTime.ToString("mm:ss");
            }
            else {
                this._timeText.text = string.Format("{0}h {1}m", ((int)(delta.TotalHours)), delta.Minutes);
            }
            // On expiry the callback runs before the slot is destroyed, so the owner can drop its
            // reference first.
            if ((now >= this._endTime)) {
                this.CancelInvoke("OnTime");
                if ((this.OnTimeout != null)) {
                    this.OnTimeout();
                }
                GameObject.Destroy(this.gameObject);
            }
        }
        
        public int Count {
            set {
                if ((this._countText != null)) {
                    this._countText.gameObject.SetActive((value > 0));
                    this._countText.text = value.ToString("N0");
                }
            }
        }
        
        public System.DateTime EndTime {
            get {
                return this._endTime;
            }
            set {
                if ((value != this._endTime)) {
                    // MaxValue means no expiry: the timer text is hidden, and the stored end time
                    // and any running countdown are left as they were.
                    if ((value == System.DateTime.MaxValue)) {
                        this._timeText.gameObject.SetActive(false);
                    }
                    else {
                        this._timeText.gameObject.SetActive(true);
                        this._endTime = value;
                        this.CancelInvoke("OnTime");
                        this.InvokeRepeating("OnTime", 0, 1f);
                    }
                }
            }
        }
        
        private string IconImagePath {
            get {
                return this._iconImagePath;
            }
            set {
                Sprite sprite = UnityEngine.Resources.Load<Sprite>(value);
                // A missing icon falls back to a transparent sprite instead of leaving a null
                // sprite.
                if ((sprite == null)) {
                    sprite = UnityEngine.Resources.Load<Sprite>("Image/Transparent");
                }
                this._iconImage.overrideSprite = sprite;
                this._iconImagePath = value;
            }
        }
    }
    
    
    /// <summary>
    /// Keeps one guild-master buff slot alive while the character is guild master and alive.
    /// </summary>
    public class BuffStatus : ListenerObject {
        
        private BuffSlot _guildMaster;
        
        private void Awake() {
            this.CharacterListening = true;
            this.GuildListening = true;
        }
        
        protected override void OnUpdate() {
            if (CharacterManager.Me.GuildCenter.Master) {
                if ((this._guildMaster == null)) {
                    this._guildMaster = BuffSlot.CreateNew(CharacterManager.Me.Record.GuildMasterBuffIconImagePath, "당신은 길드 마스터입니다.", CharacterManager.Me.Record.GuildMasterBuffEndTime, true, 0, true, () => {
                                // The slot removes itself when it times out, so clearing the field
                                // lets the next update create a new slot.
                                this._guildMaster = null;
                            });
                }
                else {
                    // An existing slot only has its end time updated, so it is never created
                    // twice.
                    this._guildMaster.EndTime = CharacterManager.Me.Record.GuildMasterBuffEndTime;
                }
            }
            else {
                if ((this._guildMaster != null)) {
                    this._guildMaster.gameObject.SetActive(false);
                    GameObject.Destroy(this._guildMaster.gameObject);
                    this._guildMaster = null;
                }
            }
            // Death removes the buff even while the character is still guild master.
            if (!CharacterManager.Me.Record.Alive) {
                if ((this._guildMaster != null)) {
                    this._guildMaster.gameObject.SetActive(false);
                    GameObject.Destroy(this._guildMaster.gameObject);
                    this._guildMaster = null;
                }
            }
        }
    }
}
