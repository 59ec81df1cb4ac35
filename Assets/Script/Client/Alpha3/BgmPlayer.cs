/*
 * Chooses the background music from game state, and plays nothing while the Music setting is off.
 * An active quest of a living player goes to Play, where a started quest brings combat music and
 * an unstarted one brings the shop track or the repeating main music. Without such a quest, the
 * shop track plays while the shop window is open and all music stops otherwise. Updates come from
 * character and defence quest changes and directly from the shop window events. The three flags
 * record which music Play last started, so repeated updates do not restart it, and Stop clears
 * them all.
 */
namespace Assets.Script.Client.Alpha3 {
    using System;
    
    
    public class BgmPlayer : ListenerObject {
        
        private bool _shopping;
        
        private bool _combatSet;
        
        private bool _mainSet;
        
        private bool _shopSet;
        
        private void Awake() {
            this.CharacterListening = true;
            this.DefenseQuestListening = true;
            this.OnDestroying += this.BgmPlayer_OnDestroying;
            GameStateHelper.OnShopWindowClosed += this.GameStateHelper_OnShopWindowClosed;
            GameStateHelper.OnShopWindowOpen += this.GameStateHelper_OnShopWindowOpen;
        }
        
        private void BgmPlayer_OnDestroying() {
            // The static events hold references to this instance, so removing the handlers here
            // stops calls into a destroyed object.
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
                // Alive is checked first, so a dead character's quest brings no quest music.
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
                    // The fight starts at DoneTime less DurationSeconds; for example, a DoneTime
                    // of 12:10:00 with 600 seconds gives 12:00:00.
                    DateTime combatStart = quest.Record.DoneTime.AddSeconds(-quest.Record.DurationSeconds);
                    if ((combatStart > TimeHelper.Now)) {
                        // If the fight still lies ahead, combat music is delayed by the remaining
                        // seconds through Invoke by method name, so renaming PlayCombat breaks
                        // this string.
                        this.Invoke("PlayCombat", ((float)((combatStart - TimeHelper.Now).TotalSeconds)));
                    }
                    else {
                        this.PlayCombat();
                    }
                    // The flag is set right after scheduling, so later updates do not queue
                    // another delayed switch.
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
                        // Main music starts at once and restarts every 130 seconds until
                        // CancelInvoke in PlayCombat, PlayShop or Stop.
                        this.InvokeRepeating("PlayMain", 0, 130);
                        this._combatSet = false;
                        this._mainSet = true;
                        this._shopSet = false;
                    }
                }
            }
        }
        
        private void PlayCombat() {
            // Cancels the repeating PlayMain so main music does not come back over combat.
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
        
        /// <summary>
        /// Lets other code rerun the music choice at once instead of waiting for a listened change.
        /// </summary>
        public void UpdateFlag() {
            this.OnUpdate();
        }
    }
}
