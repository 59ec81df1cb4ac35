/*
 * Detail window for one research employee slot, picked by index 0 to 5 in Show. Show maps the
 * index to a research ID, clears the cached level, shows the window and draws. OnUpdate reads the
 * slot's level and occupant and redraws only when either has changed: the slot frame sprite, the
 * occupant's card, the two upgrade buttons with their cost, and a list of candidate cards for the
 * slot. Disabling the window empties the list and the cache, so the next opening redraws.
 */
using Assets.Script.DataType;
using Facebook.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class ResearchServantSlotInfoWindow : ListenerObject
    {
        private const ServantRoleType _role = ServantRoleType.Employee;
        private ItemRoleType _targetItemRole = ItemRoleType.ReservoirCard;
        /// <summary>
        /// The level and servant last drawn; together they let OnUpdate skip redrawing an unchanged
        /// slot.
        /// </summary>
        private int _activeLevel;
        private Servant _activeServant;
        public ServantCard _activeServantCard;
        public ListBox2 _candidateListBox;
        public Image _cardSlotImage;
        public AssetButtonUpdater _slotUpgradeButton;
		public AssetButtonUpdater _slotUpgradeButton2;

		private int _targetIndex;
        private ResearchIdType _targetResearchId;

        private void Awake()
        {
            ResearchListening = true;
            ServantListening = true;
            OnDisabled += ResearchServantSlotInfoWindow_OnDisabled;
        }

        /// <summary>
        /// Any index outside 0 to 5 throws NotImplementedException.
        /// </summary>
        private ResearchIdType GetResearchId(int index)
        {
            switch (index)
            {
                case 0:
                    return ResearchIdType.B20Recovery;
                case 1:
                    return ResearchIdType.S7RecoveryBasicSlot;
                case 2:
                    return ResearchIdType.S13RecoveryPremiumSlot;
                case 3:
                    return ResearchIdType.S37RecoveryGoldSlot;
                case 4:
                    return ResearchIdType.S57RecoveryPlatinumSlot;
                case 5:
                    return ResearchIdType.S77RecoveryDiamondSlot;
            }

            throw new NotImplementedException();
        }

        protected override void OnUpdate()
        {
            var research = CharacterManager.Me.ResearchCenter.Active;
            if (research == null)
            {
                return;
            }

            var level = research.GetRPointLevel(_targetIndex);
            // A level of 0 or less leaves the window as it is, which also keeps the level - 1 cost
            // index below from going negative.
            if (level <= 0)
            {
                return;
            }
            var servant = CharacterManager.Me.ServantCenter.FindByRole(ServantRoleType.Employee, "rp", _targetIndex);
            if ((servant == _activeServant) && (level == _activeLevel))
            {
                return;
            }
            _activeLevel = level;
            _activeServant = servant;

            // Level 2 loads "Image/Lv2CardSlot", and Image/Transparent is shown when no sprite
            // loads.
            CardSlotImagePath = string.Format("Image/Lv{0}CardSlot", level);
            if (servant != null)
            {
                _activeServantCard.ActiveServant = servant;
                _activeServantCard.gameObject.SetActive(true);
            }
            else
            {
                _activeServantCard.gameObject.SetActive(false);
            }
            // Upgrade costs are indexed by the current level minus one, so at level 1 both buttons
            // show the first cost. At the maximum level both buttons are hidden.
            if (level < GameDataManager.Record.MaxSlotUpgradeLevel)
            {
                _slotUpgradeButton.Quantity = GameDataManager.Record.ServantSlotUpgradeCostsAsRPoint[level - 1];
                _slotUpgradeButton.gameObject.SetActive(true);

				_slotUpgradeButton2.Quantity = GameDataManager.Record.ServantSlotUpgradeCostsAsRPoint[level - 1];
				_slotUpgradeButton2.gameObject.SetActive(true);
            }
            else
            {
                _slotUpgradeButton.gameObject.SetActive(false);
                _slotUpgradeButton2.gameObject.SetActive(false);
            }

            _candidateListBox.Clear();
            // Adds one candidate per level, from the slot level down to 1, skipping the level of
            // an employee already in the slot. At level 3 with a level-2 occupant, the list holds
            // levels 3 and 1.
            for (var i = level; i > 0; i--)
            {
                if ((servant != null) && (servant.Record.Role == ServantRoleType.Employee))
                {
                    if (servant.Record.Level == i)
                    {
                        continue;
                    }
                }
                _candidateListBox.Add<ServantCard>(
                    t => t.SetServantCandidate(ServantRoleType.Employee, _targetItemRole, i, _targetIndex, null));
            }
        }

        /// <summary>
        /// Both upgrade handlers send the slot's research ID, one through SlotUpgrade and the other
        /// through SlotUpgrade2, and both play the same sound.
        /// </summary>
        public void OnUpgradeButtonClick()
        {
            CharacterManager.Me.Command.SlotUpgrade = _targetResearchId;
            AudioManager.PlayFx("AudioSource/SlotUpgrade");
        }

		public void OnUpgradeButton2Click()
		{
			CharacterManager.Me.Command.SlotUpgrade2 = _targetResearchId;
			AudioManager.PlayFx("AudioSource/SlotUpgrade");
		}

		private void ResearchServantSlotInfoWindow_OnDisabled()
        {
            _candidateListBox.Clear();
            _activeLevel = 0;
            _activeServant = null;
        }

        public void Show(int index)
        {
            _targetIndex = index;
            _targetResearchId = GetResearchId(index);
            // A new target is drawn afresh, even with the same servant and level as the last one.
            _activeLevel = 0;

            gameObject.SetActive(true);
            OnUpdate();
        }

        private string CardSlotImagePath
        {
            set
            {
                var sprite = Resources.Load<Sprite>(value);

                if (sprite == null)
                {
                    sprite = Resources.Load<Sprite>("Image/Transparent");
                }

                _cardSlotImage.overrideSprite = sprite;
            }
        }
    }
}
