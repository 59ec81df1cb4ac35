/*
 * Shows the leader servant in one conversion slot, the slot's upgrade level and cost, and the
 * candidate servant levels that fit it. Show sets the item role, research and slot index, then
 * forces a redraw. The update reads the slot level from research, finds the servant in that slot
 * and rebuilds the view only when the servant or the level has changed. Disabling the window
 * clears the list and the cached state so the next opening starts fresh.
 */
using System.Linq.Expressions;
using Assets.Script.DataType;
using Assets.Script.Packets;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class ConvertServantSlotInfoWindow : ListenerObject
    {
        /// <summary>
        /// Last drawn level and servant; the update skips all work while both still match.
        /// </summary>
        int _activeLevel;
        Servant _activeServant;
        public ServantCard      _activeServantCard;
        public ListBox2 _candidateListBox;
        public Image      _cardSlotImage;

        /// <summary>
        /// This window only deals with leader servants.
        /// </summary>
        const ServantRoleType _role = ServantRoleType.Leader;
        public AssetButtonUpdater _slotUpgradeButton;
        public AssetButtonUpdater _slotUpgradeButton2;

        int _targetIndex;
        ItemRoleType _targetItemRole;
        ResearchIdType _targetResearchId;

        void Awake()
        {
            ResearchListening = true;
            ServantListening  = true;
            OnDisabled        += ConvertServantSlotInfoWindow_OnDisabled;
        }

        protected override void OnUpdate()
        {
            var research    = CharacterManager.Me.ResearchCenter.Active;
            if (research == null)
                return;

            var level    = research.GetLevel(_targetResearchId);
            // A level of zero or less means the slot is not open, and the window keeps its
            // previous contents.
            if (level <= 0)
                return;

            // The role is looked up by the item role's name in lower case, e.g. "iron" for
            // ItemRoleType.Iron.
            var servant    = CharacterManager.Me.ServantCenter.FindByRole(_role, _targetItemRole.ToString().ToLower(), _targetIndex);
            if (servant == _activeServant && level == _activeLevel)
                return;

            _activeLevel    = level;
            _activeServant  = servant;
            // Slot frame art depends on level, e.g. Image/Lv2CardSlot.
            CardSlotImagePath    =  $"Image/Lv{level}CardSlot";

            if (servant != null)
            {
                _activeServantCard.ActiveServant =  servant;
                _activeServantCard.gameObject.SetActive(true);
            }
            else
            {
                _activeServantCard.gameObject.SetActive(false);
            }

            // Upgrade buttons are shown only below the maximum level. The cost table starts at
            // level 1, so level 2 reads entry 1.
            if (level < GameDataManager.Record.MaxSlotUpgradeLevel)
            {
                _slotUpgradeButton.Quantity =    GameDataManager.Record.ServantSlotUpgradeCostsAsRPoint[level - 1];
                _slotUpgradeButton.gameObject.SetActive(true);
                _slotUpgradeButton2.Quantity=    GameDataManager.Record.ServantSlotUpgradeCostsAsRPoint[level - 1];
                _slotUpgradeButton2.gameObject.SetActive(true);
            }
            else
            {
                _slotUpgradeButton.gameObject.SetActive(false);
                _slotUpgradeButton2.gameObject.SetActive(false);
            }

            _candidateListBox.Clear();
            // Lists one candidate per level from the slot level down to 1, skipping the level of
            // the leader already in the slot. With level 3 and a leader at level 2, the candidates
            // are levels 3 and 1.
            for (var i = level; i > 0; i--)
            {
                if (servant != null)
                {
                    if (servant.Record.Role == ServantRoleType.Leader)
                    {
                        if (servant.Record.Level == i)
                            continue;
                    }
                }

                _candidateListBox.Add<ServantCard>(card =>
                                                   {
                                                       card.SetServantCandidate(ServantRoleType.Leader, _targetItemRole, i, _targetIndex, null);
                                                   });
            }
        }

        public void OnUpgradeButtonClick()
        {
            CharacterManager.Me.Command.SlotUpgrade    = _targetResearchId;
            AudioManager.PlayFx("AudioSource/SlotUpgrade");
        }

        public void OnUpgradeButton2Click()
        {
            CharacterManager.Me.Command.SlotUpgrade2   = _targetResearchId;
            AudioManager.PlayFx("AudioSource/SlotUpgrade");
        }

        void ConvertServantSlotInfoWindow_OnDisabled()
        {
            _candidateListBox.Clear();
            // Resetting the cache makes the next OnUpdate redraw even when the servant and level
            // are unchanged.
            _activeLevel    = 0;
            _activeServant  = null;
        }

        public void Show(ItemRoleType itemRole, ResearchIdType researchId, int index)
        {
            _targetIndex       = index;
            _targetItemRole    = itemRole;
            _targetResearchId  = researchId;
            // A new target is drawn afresh, even with the same servant and level as the last one.
            _activeLevel       = 0;
            gameObject.SetActive(true);
            OnUpdate();
        }

        string CardSlotImagePath
        {
            set
            {
                var image     = Resources.Load<Sprite>(value);
                if (image == null)
                    image    = Resources.Load<Sprite>("Image/Transparent");

                _cardSlotImage.overrideSprite    = image;
            }
        }
    }
}
