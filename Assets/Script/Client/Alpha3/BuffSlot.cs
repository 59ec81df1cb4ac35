/*
 * Shows one buff or debuff icon with a countdown, an optional stack count and an enhancement mark,
 * and shows its description in a notice box when clicked. CreateNew instantiates the matching
 * prefab under the scene's BuffStatus or DebuffStatus object and fills in the slot. Setting
 * EndTime starts a once-a-second countdown. When the end time passes, the countdown raises the
 * timeout callback and destroys the slot.
 */
namespace Assets.Script.Client.Alpha3 {
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    
    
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
                // A BuffStatus (or DebuffStatus for a debuff) must exist in the scene, since
                // FindObjectOfType supplies the parent.
                buffSlotObject.transform.SetParent(UnityEngine.Object.FindObjectOfType<BuffStatus>().transform);
            }
            else {
                buffSlotObject.transform.SetParent(UnityEngine.Object.FindObjectOfType<DebuffStatus>().transform);
            }
            // Reparenting can change the local scale, so it is reset to one.
            buffSlotObject.transform.localScale = Vector3.one;
            BuffSlot slot = buffSlotObject.GetComponent<BuffSlot>();
            slot._description = description;
            if ((slot._enhanceImage != null)) {
                slot._enhanceImage.gameObject.SetActive(enhanced);
            }
            if ((onTimeout != null)) {
                slot.OnTimeout += onTimeout;
            }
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
            if ((delta.TotalHours < 1)) {
                // Under an hour, the remaining ticks become a DateTime counted from year 1 so that
                // mm:ss can format them, and negative time is clamped to 00:00; for example, 5 min
                // 7 s left shows 05:07.
                DateTime remainTime = new System.DateTime(Math.Max(delta.Ticks, 0));
                this._timeText.text = remainTime.ToString("mm:ss");
            }
            else {
                // From an hour up, whole hours and minutes are shown; for example, 2.5 hours shows
                // "2h 30m".
                this._timeText.text = string.Format("{0}h {1}m", ((int)(delta.TotalHours)), delta.Minutes);
            }
            if ((now >= this._endTime)) {
                // The repeat is cancelled before the callback runs and the object is destroyed, so
                // the timeout fires once.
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
                    // A count of zero or less hides the count text.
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
                    // MaxValue means no expiry: the time text is hidden, _endTime is left
                    // unchanged and no countdown starts. A value equal to the current end time
                    // does nothing.
                    if ((value == System.DateTime.MaxValue)) {
                        this._timeText.gameObject.SetActive(false);
                    }
                    else {
                        this._timeText.gameObject.SetActive(true);
                        this._endTime = value;
                        this.CancelInvoke("OnTime");
                        // Any earlier countdown is cancelled so that only one repeat runs, and the
                        // first tick comes with zero delay.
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
                // A path with no sprite falls back to a transparent image.
                if ((sprite == null)) {
                    sprite = UnityEngine.Resources.Load<Sprite>("Image/Transparent");
                }
                this._iconImage.overrideSprite = sprite;
                this._iconImagePath = value;
            }
        }
    }
}
