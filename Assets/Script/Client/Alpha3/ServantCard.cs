/*
 * Draws one servant card in one of two modes. The ActiveServant setter shows a hired servant with
 * a pause or resume button and a gauge of its current work interval, and OnUpdate refreshes that
 * view. SetServantCandidate instead shows a level's prototype with a hire button priced in gold,
 * and it stores the context that OnHireButtonClick sends. The servant's OnStart and OnStop events
 * switch Drawing and set the interval that ServantCard_OnDraw fills the gauge from.
 */
using System;
using Assets.Script.DataType;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class ServantCard : ListenerObject
    {
        #region Objects

        private Servant _activeServant;
        public Image _backgroundImage;
        public Text _costQuantityText;
        /// <summary>
        /// Hire context saved by SetServantCandidate and read back by OnHireButtonClick.
        /// </summary>
        private int _currentLevel;
        private ServantRoleType _currentRole;
        private int _currentTargetIndex;
        private ItemRoleType _currentTargetItemRole;
        public Text _descriptionText;
        public AssetButtonUpdater _hireButton;
        public Text _nameText;
        public Image _roleIconImage;

        public Button _playButton;
        public Image _playButtonGaugeImage;
        public Image _playButtonIconImage1;
        public Image _playButtonIconImage2;
        public Text _playButtonText;

        #endregion

        #region Variables

        /// <summary>
        /// Bounds of the current work interval for the gauge; _activeServant_OnStart sets them.
        /// </summary>
        private DateTime _nextTime = DateTime.MaxValue;
        private DateTime _startTime = DateTime.MinValue;

        #endregion

        #region Life Scycle

        private void Awake()
        {
            ServantListening = true;

            OnDraw += ServantCard_OnDraw;
            OnStart += ServantCard_OnStart;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Turns Drawing on and sets the interval, which ends at NextWorkTime and starts
        /// IntervalMilliseconds earlier. For example, a 10000 ms interval starts ten seconds before
        /// the next work time.
        /// </summary>
        private void _activeServant_OnStart(Servant servant)
        {
            Drawing = true;
            _nextTime = servant.Record.NextWorkTime;
            _startTime = servant.Record.NextWorkTime.AddMilliseconds(-servant.Record.IntervalMilliseconds);
        }

        /// <summary>
        /// Turns Drawing off and empties the gauge until the next start.
        /// </summary>
        private void _activeServant_OnStop(Servant servant)
        {
            Drawing = false;
            _playButtonGaugeImage.fillAmount = 0;
        }

        /// <summary>
        /// Builds the hire request from the context SetServantCandidate stored, so it must follow
        /// that call on the same card.
        /// </summary>
        public void OnHireButtonClick()
        {
            // 해당 식별자의 프로토타입 캔디데이트 가져오기
            var candidate = ServantManager.FindCandidate(_currentRole, _currentLevel);

            // 현재 컨텍스트를 고용 식별자로 교체 (key에 level 정보가 포함되어 있기 때문)
            CharacterManager.Me.Command.ServantHireKey = candidate.Key;

            // 슬롯 번호 입력
            CharacterManager.Me.Command.ServantHireSlotNumber = _currentTargetIndex;

            // 타겟 아이템에 맞는 키 생성
            if (_currentTargetItemRole == ItemRoleType.PartResourceCard)
            {
                // A part card uses the active recipe's result item as the object. A reservoir card
                // uses rp, and any other role uses its lowercased enum name, such as wood.
                var recipe = CharacterManager.Me.RecipeCenter.Active;
                CharacterManager.Me.Command.ServantHireObjectKey = recipe.Record.ResultItemKey;
            }
            else if (_currentTargetItemRole == ItemRoleType.ReservoirCard)
            {
                CharacterManager.Me.Command.ServantHireObjectKey = "rp";
            }
            else
            {
                CharacterManager.Me.Command.ServantHireObjectKey = _currentTargetItemRole.ToString().ToLower();
            }
        }

        /// <summary>
        /// Requests the opposite of the servant's current paused state for its instance id; it
        /// needs a servant set through ActiveServant.
        /// </summary>
        public void OnPlayButtonClick()
        {
            CharacterManager.Me.Command.ServantPause = !_activeServant.Record.Paused;
            CharacterManager.Me.Command.ServantPauseInstanceId = _activeServant.Record.InstanceId;
        }

        protected override void OnUpdate()
        {
            // Returns when there is no active servant, which leaves whatever SetServantCandidate
            // drew.
            if (_activeServant == null)
            {
                return;
            }

            var candidate = ServantManager.FindCandidate(_activeServant.Record.Role, _activeServant.Record.Level);

            BackgroundImagePath = string.Format("Image/Lv{0}CardBack", _activeServant.Record.Level);
            // Manufacturer descriptions are format strings that take the interval in whole
            // seconds; integer division makes 2500 ms show as 2.
            if (candidate.Role == ServantRoleType.Manufacturer)
            {
                Description = string.Format(LocaleStringManager.Table[candidate.Description],
                    _activeServant.Record.IntervalMilliseconds / 1000);
            }
            else
            {
                Description = LocaleStringManager.Table[candidate.Description];
            }

            DisplayName = _activeServant.DisplayName;
            Fuel = _activeServant.Record.Fuel;
            RoleIconImagePath = _activeServant.Record.IconImagePath;

            _hireButton.gameObject.SetActive(false);

            _playButton.gameObject.SetActive(true);
            // The first icon shows while the servant is running and the second while it is paused.
            // The text offers the opposite action.
            _playButtonIconImage1.gameObject.SetActive(!_activeServant.Record.Paused);
            _playButtonIconImage2.gameObject.SetActive(_activeServant.Record.Paused);
            _playButtonText.text = _activeServant.Record.Paused
                ? LocaleStringManager.Table["$c_resume"]
                : LocaleStringManager.Table["$c_pause"];
        }

        private void ServantCard_OnDraw()
        {
            var now = TimeHelper.Now;

            // Sets the gauge to the elapsed share of the interval, clamped to 0..1. With the start
            // at T, the next time at T plus 10 s and now at T plus 4 s, the gauge is 0.4; once
            // past the next time it stays full.
            _playButtonGaugeImage.fillAmount =
                Mathf.Clamp((float) (now - _startTime).TotalMilliseconds / (float) (_nextTime - _startTime).TotalMilliseconds, 0,
                    1);
        }

        private void ServantCard_OnStart()
        {
            // Registers the shared click sound on the Buttons under this card.
            AudioManager.RegisterAllButtonClickSound(GetComponentsInChildren<Button>());
        }

        #endregion

        #region Interface

        /// <summary>
        /// Shows a hire offer for a role and level. For a Manufacturer, the description gets the
        /// recipe's longest lead time in seconds divided by the candidate's power, so 60000 ms at
        /// power 2 gives 30. Only that branch reads recipe.
        /// </summary>
        public void SetServantCandidate(ServantRoleType role, ItemRoleType itemRole, int level, int targetIndex, Recipe recipe)
        {
            var candidate = ServantManager.FindCandidate(role, level);

            BackgroundImagePath = string.Format("Image/Lv{0}CardBack", level);
            if (candidate.Role == ServantRoleType.Manufacturer)
            {
                Description = string.Format(LocaleStringManager.Table[candidate.Description],
                    recipe.MaxManufacturingLeadTime / 1000 / candidate.Power);
            }
            else
            {
                Description = LocaleStringManager.Table[candidate.Description];
            }

            DisplayName = LocaleStringManager.Table[candidate.DisplayName];
            Fuel = candidate.Fuel;

            // 템블릿이 없으면 롤 이미지 사용
            if (role == ServantRoleType.PartItem || itemRole == ItemRoleType.PartResourceCard)
            {
                // Part servants and part cards use the candidate's own icon.
                RoleIconImagePath = candidate.IconImagePath;
            }
            else
            {
                // Other item roles use their enum name under Image, such as Image/Wood.
                RoleIconImagePath = string.Format("Image/{0}", itemRole);
            }

            _hireButton.Quantity = candidate.PriceAsGold;
            _hireButton.gameObject.SetActive(true);

            _playButton.gameObject.SetActive(false);

            _currentLevel = level;
            _currentRole = role;
            _currentTargetIndex = targetIndex;
            _currentTargetItemRole = itemRole;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Moves the OnStart and OnStop subscriptions from the old servant to the new one, so the
        /// old servant's events no longer drive this card. It then syncs the gauge at once through
        /// the handler that matches Working, without waiting for the next event. Setting null only
        /// unsubscribes; OnUpdate then returns early and the previous text stays.
        /// </summary>
        public Servant ActiveServant
        {
            set
            {
                // 기존 핸들러 등록 해제
                if (_activeServant != null)
                {
                    _activeServant.OnStart -= _activeServant_OnStart;
                    _activeServant.OnStop -= _activeServant_OnStop;
                }

                _activeServant = value;

                // 새 핸들러 등록 후 가동 중신단
                if (_activeServant != null)
                {
                    _activeServant.OnStart += _activeServant_OnStart;
                    _activeServant.OnStop += _activeServant_OnStop;

                    if (_activeServant.Working)
                    {
                        _activeServant_OnStart(_activeServant);
                    }
                    else
                    {
                        _activeServant_OnStop(_activeServant);
                    }
                }

                OnUpdate();
            }
        }

        private string BackgroundImagePath
        {
            set
            {
                var sprite = Resources.Load<Sprite>(value);
                if (sprite == null)
                {
                    sprite = Resources.Load<Sprite>("Image/Transparent");
                }

                _backgroundImage.overrideSprite = sprite;
            }
        }

        /// <summary>
        /// Takes a locale key and looks it up in LocaleStringManager.Table before showing it;
        /// DisplayName works the same way.
        /// </summary>
        private string Description
        {
            set { _descriptionText.text = LocaleStringManager.Table[value]; }
        }

        private string DisplayName
        {
            set { _nameText.text = LocaleStringManager.Table[value]; }
        }

        private int Fuel
        {
            set { _costQuantityText.text = value.ToString(); }
        }

        private string RoleIconImagePath
        {
            set
            {
                var sprite = Resources.Load<Sprite>(value);
                if (sprite == null)
                {
                    sprite = Resources.Load<Sprite>("Image/Transparent");
                }

                _roleIconImage.overrideSprite = sprite;
            }
        }

        #endregion
    }
}
