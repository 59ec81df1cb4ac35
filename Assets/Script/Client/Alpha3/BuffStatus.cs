/*
 * Keeps a guild-master buff slot in step with the player's character. The slot is created while
 * the character is guild master and has its end time refreshed on later updates. It is removed
 * when mastery ends or the character is dead. Updates come from character and guild changes.
 */
namespace Assets.Script.Client.Alpha3 {
    using UnityEngine;
    
    
    public class BuffStatus : ListenerObject {
        
        private BuffSlot _guildMaster;
        
        private void Awake() {
            this.CharacterListening = true;
            this.GuildListening = true;
        }
        
        protected override void OnUpdate() {
            if (CharacterManager.Me.GuildCenter.Master) {
                if ((this._guildMaster == null)) {
                    // The timeout callback clears the field, so the next update after expiry
                    // creates a fresh slot if the character is still master.
                    this._guildMaster = BuffSlot.CreateNew(CharacterManager.Me.Record.GuildMasterBuffIconImagePath, "당신은 길드 마스터입니다.", CharacterManager.Me.Record.GuildMasterBuffEndTime, true, 0, true, () => {
                                this._guildMaster = null;
                            });
                }
                else {
                    this._guildMaster.EndTime = CharacterManager.Me.Record.GuildMasterBuffEndTime;
                }
            }
            else {
                if ((this._guildMaster != null)) {
                    // The object is deactivated first because Destroy takes effect only at the end
                    // of the frame.
                    this._guildMaster.gameObject.SetActive(false);
                    GameObject.Destroy(this._guildMaster.gameObject);
                    this._guildMaster = null;
                }
            }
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
