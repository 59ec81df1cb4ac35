/*
 * Shows one resource servant slot: the servant hired into it, the slot's level with an upgrade
 * offer, and hire candidates for the levels up to it. Show stores the target and draws at once
 * through OnUpdate. OnUpdate caches the servant and level it last drew and redraws only when
 * either one changes; Show and the disable handler reset that cache.
 */
using System;
using Assets.Script.DataType;
using Assets.Script.Packets;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    // 유휴 서밴트를 관리하는 창
    public class ResourceServantSlotInfoWindow : ListenerObject
    {
        /// <summary>
        /// Servant and level from the last full draw. OnUpdate compares against them to skip
        /// redrawing an unchanged slot.
        /// </summary>
        private int _activeLevel;
        private Servant _activeServant;
        public ServantCard _activeServantCard;

        // 하단에 서밴트 리스트 표시
        public ListBox2 _candidateListBox;

        // 서밴트 레벨 이미지
        public Image _cardSlotImage;

        private const ServantRoleType _role = ServantRoleType.ResourceItem;
        public AssetButtonUpdater _slotUpgradeButton;
        public AssetButtonUpdater _slotUpgradeButton2;
        private int _targetIndex;
        private ItemRoleType _targetItemRole;
        private ResearchIdType _targetResearchId;

        #region Life Cycle

        private void Awake()
        {
            ResearchListening = true;
            ServantListening = true;

            OnDisabled += ResourceServantSlotInfoWindow_OnDisabled;
        }

        #endregion

        protected override void OnUpdate()
        {
            var researchCenter = CharacterManager.Me.ResearchCenter;
            var research = researchCenter.Active;
            if (research == null)
            {
                return;
            }

            var level = research.GetLevel(_targetResearchId);
            // A slot without the research, at level 0 or below, leaves the window as it was.
            if (level <= 0)
            {
                return;
            }

            // Looks up the servant by role, by the item role's lowercased name (such as wood) and
            // by slot index; null means the slot is empty.
            var servant = CharacterManager.Me.ServantCenter.FindByRole(_role, _targetItemRole.ToString().ToLower(),
                _targetIndex);
            if (servant == _activeServant && level == _activeLevel)
            {
                return;
            }

            _activeLevel = level;
            _activeServant = servant;

            CardSlotImagePath = string.Format("Image/Lv{0}CardSlot", level);
            if (servant != null)
            {
                // 기본 등록한 서밴트 정보 표시
                _activeServantCard.ActiveServant = servant;
                _activeServantCard.gameObject.SetActive(true);
            }
            else
            {
                _activeServantCard.gameObject.SetActive(false);
            }

            // The cost table is indexed by level minus one, so level 1 reads the first entry. At
            // MaxSlotUpgradeLevel or above, both upgrade buttons are hidden.
            if (level < GameDataManager.Record.MaxSlotUpgradeLevel)
            {
                _slotUpgradeButton.Quantity =
                    GameDataManager.Record.ServantSlotUpgradeCostsAsRPoint[level - 1];
                _slotUpgradeButton.gameObject.SetActive(true);
                _slotUpgradeButton2.Quantity =
                    GameDataManager.Record.ServantSlotUpgradeCostsAsRPoint[level - 1];
                _slotUpgradeButton2.gameObject.SetActive(true);
            }
            else
            {
                _slotUpgradeButton.gameObject.SetActive(false);
                _slotUpgradeButton2.gameObject.SetActive(false);
            }

            // 하단 서밴트들 - 등록한 서밴트보다 낮은 레벨로 표시
            _candidateListBox.Clear();
            // Adds one candidate per level, from the current level down to 1, skipping the level
            // of the hired ResourceItem servant. For example, level 3 with a level 2 servant gives
            // candidates for levels 3 and 1.
            for (var i = level; i > 0; i--)
            {
                if (servant != null)
                {
                    if (servant.Record.Role == ServantRoleType.ResourceItem)
                    {
                        if (servant.Record.Level == i)
                        {
                            continue;
                        }
                    }
                }

                _candidateListBox.Add<ServantCard>((t) =>
                {
                    // The recipe is null here; SetServantCandidate reads it only when the
                    // candidate's role is Manufacturer.
                    t.SetServantCandidate(_role, _targetItemRole, i, _targetIndex, null);
                });
            }
        }

        /// <summary>
        /// Writes the slot's research id into Command.SlotUpgrade and plays the upgrade sound. The
        /// second button differs only in writing to SlotUpgrade2.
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


        /// <summary>
        /// Clears the candidates and the draw cache so that enabling the window again redraws
        /// everything.
        /// </summary>
        private void ResourceServantSlotInfoWindow_OnDisabled()
        {
            _candidateListBox.Clear();
            _activeLevel = 0;
            _activeServant = null;
        }

        public void Show(ItemRoleType itemRole, ResearchIdType researchId, int index)
        {
            _targetIndex = index;
            _targetItemRole = itemRole;
            _targetResearchId = researchId;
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
