/*
 * Each delivery row shows one item part in one of three states. It is closed when no delivery
 * quest exists for the part, waiting when the quest is cleared or cannot be fulfilled, and open
 * otherwise. OnUpdate picks the state from the quest found by part. The state methods switch the
 * visible group, point the shared gauge fields at that group's widgets and set the time window the
 * gauge measures. While that window is still running, the draw handler fills the gauge and the
 * tick handler shows a countdown; at zero the tick handler calls OnUpdate again so the row is
 * re-evaluated.
 */
using Assets.Script.DataType;
using Assets.Script.Packets;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class DeliveryEntry : ListenerObject
    {
        // -----
        // variables
        // -----
        private Image _activeGaugeImage;
        /// <summary>
        /// Together with the gauge image above, this points at the open or waiting group's widgets.
        /// In the closed state it is null, and drawing and ticking are switched off there so the
        /// handlers never write to it.
        /// </summary>
        private Text _activeGaugeValueText;
        // closed state
        public ClosedStateGroup _closedStateGroup;
        /// <summary>
        /// Set through Data before the first update; OnUpdate and both click handlers read its Part
        /// and DisplayName.
        /// </summary>
        private ItemPartData _data;
        /// <summary>
        /// Length of the gauge window in milliseconds: the quest duration when open, duration plus
        /// cooldown when waiting.
        /// </summary>
        private float _durationMilliseconds;
        /// <summary>
        /// Moment the gauge window ends; the state methods enable drawing and ticking only while it
        /// lies in the future.
        /// </summary>
        private DateTime _endTime;
        // common
        public Text _itemPartNameText;
        // -----
        // closed state
        // -----
        [Serializable]
        public class ClosedStateGroup
        {
            public Text _descriptionText;
            public GameObject _root;
        }
        // -----
        // open state
        // -----
        [Serializable]
        public class OpenStateGroup
        {
            public Text _descriptionText;
            public Button _fulfillButton;
            public Image _gaugeImage;
            public Text _gaugeValueText;
            public GameObject _root;
        }
        // -----
        // waiting state
        // -----
        [Serializable]
        public class WaitingStateGroup
        {
            public Image _gaugeImage;
            public Text _gaugeValueText;
            public GameObject _root;
        }
        // open state
        public OpenStateGroup _openStateGroup;
        // waiting state
        public WaitingStateGroup _waitingStateGroup;

        // -----
        // properties
        // -----
        public ItemPartData Data { set => _data = value; }

        // -----
        // event handlers
        // -----
        private void Awake()
        {
            // Handlers are attached once here; the state methods later switch them on or off
            // through Drawing and Ticking.
            DeliveryQuestListening = true;
            ItemListening = true;
            OnDraw += DeliveryEntry_OnDraw;
            OnTick += DeliveryEntry_OnTick;
        }

        private void DeliveryEntry_OnDraw()
        {
            // Fill is the fraction of the window already elapsed. With a 60000 ms duration and
            // 15000 ms left, 15000/60000 = 0.25 and the fill is 0.75. Past the end, the ratio
            // clamps to 0 and the gauge is full.
            _activeGaugeImage.fillAmount = 1 - Mathf.Clamp01((float)(_endTime - TimeHelper.Now).TotalMilliseconds / _durationMilliseconds);
        }

        private void DeliveryEntry_OnTick()
        {
            if (_endTime > TimeHelper.Now)
            {
                TimeSpan remained = _endTime - TimeHelper.Now;
                // The mm\:ss pattern prints the minutes and seconds components, so 2 minutes 5
                // seconds left reads 02:05 inside the locale format.
                _activeGaugeValueText.text = string.Format(LocaleStringManager.Table["$c_deliveryrt"], remained.ToString("mm\\:ss"));
            }
            else
            {
                _activeGaugeValueText.text = LocaleStringManager.Table["$c_deliveryrtzero"];
                // Once the window has passed, this re-runs the state choice from the quest's
                // current data, which sets the group, window and flags again.
                OnUpdate();
            }
        }

        // -----
        // methods
        // -----
        public void OnFulfillClick()
        {
            // The quest is looked up again at click time. If none is found nothing happens, and
            // the sound plays only after Fulfill is called.
            DeliveryQuest deliveryQuest = CharacterManager.Me.DeliveryQuestCenter.FindByItemPart(_data.Part);
            if (deliveryQuest != null)
            {
                deliveryQuest.Fulfill();
                AudioManager.PlayFx("AudioSource/Alarm3");
            }
        }

        public void OnNameClick()
        {
            DeliveryQuest deliveryQuest = CharacterManager.Me.DeliveryQuestCenter.FindByItemPart(_data.Part);
            if (deliveryQuest != null)
            {
                // All windows are closed before the workshop window shows the recipe this quest
                // asks for. Without a quest, a three-second notice naming the part is shown
                // instead.
                MainLoop.CloseAllWindows();
                MainLoop.FindWindow<WorkshopWindow>().ShowRecipeDetail(deliveryQuest.ObjectRecipe);
            }
            else
            {
                NoticeBoxPanel.Show(string.Format(LocaleStringManager.Table["$c_repairguide"], LocaleStringManager.Table[_data.DisplayName]), 3f, true);
            }
        }

        protected override void OnUpdate()
        {
            // The name label is refreshed here for every state; the state methods do not set it.
            _itemPartNameText.text = LocaleStringManager.Table[_data.DisplayName];
            DeliveryQuest deliveryQuest = CharacterManager.Me.DeliveryQuestCenter.FindByItemPart(_data.Part);
            if (deliveryQuest != null)
            {
                // A cleared record or an unfulfillable quest shows the waiting countdown; only an
                // uncleared, fulfillable quest gets the open group with its fulfil button.
                if (deliveryQuest.Record.Clear || !deliveryQuest.Fulfillable)
                {
                    SetWaitingState(deliveryQuest);
                }
                else
                {
                    SetOpenState(deliveryQuest);
                }
            }
            else
            {
                SetClosedState();
            }
        }

        private void SetClosedState()
        {
            _closedStateGroup._root.SetActive(true);
            _openStateGroup._root.SetActive(false);
            _waitingStateGroup._root.SetActive(false);
            _closedStateGroup._descriptionText.text = string.Format(LocaleStringManager.Table["$c_deliverycloseddesc"], LocaleStringManager.Table[_data.DisplayName]);
            // Clearing the active widgets and both flags leaves the draw and tick handlers
            // switched off in a state that has no gauge.
            _activeGaugeImage = null;
            _activeGaugeValueText = null;
            Drawing = false;
            Ticking = false;
        }

        private void SetOpenState(DeliveryQuest deliveryQuest)
        {
            _closedStateGroup._root.SetActive(false);
            _openStateGroup._root.SetActive(true);
            _waitingStateGroup._root.SetActive(false);
            // The format receives four arguments: display name, required quantity, current
            // quantity and the required quantity again.
            _openStateGroup._descriptionText.text = string.Format(LocaleStringManager.Table["$c_deliveryopendesc"], deliveryQuest.ObjectDisplayName, deliveryQuest.Record.ObjectQuantity, deliveryQuest.CurrentObjectQuantity, deliveryQuest.Record.ObjectQuantity);
            // The fulfil button stays visible but is clickable only when the quest reports Done.
            _openStateGroup._fulfillButton.interactable = deliveryQuest.Done;
            _activeGaugeImage = _openStateGroup._gaugeImage;
            _activeGaugeValueText = _openStateGroup._gaugeValueText;
            _durationMilliseconds = deliveryQuest.Record.DurationMilliseconds;
            // The open window ends one cooldown before expiry. ExpireTime 12:10:00 with a 120000
            // ms cooldown gives 12:08:00, and the gauge spans DurationMilliseconds up to that
            // point.
            _endTime = deliveryQuest.Record.ExpireTime.AddMilliseconds(-deliveryQuest.Record.CooldownMilliseconds);
            // Both flags are on only while the end lies ahead; an end already passed turns them
            // off here and no countdown runs.
            Drawing = _endTime > TimeHelper.Now;
            Ticking = _endTime > TimeHelper.Now;
        }

        private void SetWaitingState(DeliveryQuest deliveryQuest)
        {
            _closedStateGroup._root.SetActive(false);
            _openStateGroup._root.SetActive(false);
            _waitingStateGroup._root.SetActive(true);
            _activeGaugeImage = _waitingStateGroup._gaugeImage;
            _activeGaugeValueText = _waitingStateGroup._gaugeValueText;
            // The waiting window covers duration plus cooldown and ends at ExpireTime itself. It
            // therefore starts at the same moment as the open window but also runs through the
            // cooldown.
            _durationMilliseconds = deliveryQuest.Record.DurationMilliseconds + deliveryQuest.Record.CooldownMilliseconds;
            _endTime = deliveryQuest.Record.ExpireTime;
            Drawing = _endTime > TimeHelper.Now;
            Ticking = _endTime > TimeHelper.Now;
        }
    }
}
