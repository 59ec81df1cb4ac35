/*
 * Shows one servant slot of the active recipe: a frame sprite for the slot's level, the hired
 * servant's card if there is one, two upgrade buttons with their cost, and a list of candidate
 * servant cards. Show(index) picks the slot, resets the cached level and draws at once. Later
 * OnUpdate calls rebuild only when the slot's servant or level differs from the cached pair, and
 * the disable handler clears that pair. Each upgrade button writes the recipe key into its own
 * command field, together with a one-based slot number.
 */
using UnityEngine;
using UnityEngine.UI;

using Assets.Script.DataType;

namespace Assets.Script.Client.Alpha3
{
	public class ProductServantSlotInfoWindow : ListenerObject
	{
		/// <summary>
		/// Level and servant from the last rebuild. A zero level or a null servant makes the next
		/// OnUpdate rebuild.
		/// </summary>
		private                  int             _activeLevel;

		private                  Servant         _activeServant;

		public                   ServantCard     _activeServantCard;

		public                   ListBox2        _candidateListBox;

		public                   Image           _cardSlotImage;

		public                   AssetButtonUpdater _slotUpgradeButton;

		public                   AssetButtonUpdater _slotUpgradeButton2;

		/// <summary>
		/// Zero-based slot index. It is used as is for ServantSlotLevels and FindHiredBySlotNumber,
		/// and plus one when it is sent as a command.
		/// </summary>
		private                  int             _targetIndex;

		public                   Text            _titleText;

		/// <summary>
		/// Roles offered as candidates at each level, in this order.
		/// </summary>
		private static readonly  ServantRoleType[] _roles = { ServantRoleType.Mouth, ServantRoleType.Neck, ServantRoleType.Belly };

		#region ## Unity event functions ##

		private void Awake()
		{
			RecipeListening = true;

			ServantListening = true;

			OnDisabled += ProductServantSlotInfoWindow_OnDisabled;
		}

		protected override void OnUpdate()
		{
			Recipe recipe = CharacterManager.Me.RecipeCenter.Active;

			if (recipe == null)
			{
				return;
			}

			int level = recipe.Record.ServantSlotLevels[_targetIndex]; //윈도우 송출시 슬롯레벨을 받아서 오브젝트에 치환해줌

			// A level of zero or less leaves the window as it was and keeps the cache unchanged.
			if (level <= 0)
			{
				return;
			}

			Servant activeServant = recipe.ServantCenter.FindHiredBySlotNumber(_targetIndex);

			// Without this check the candidate list would be cleared and refilled on every call.
			if ((activeServant == _activeServant) && (level == _activeLevel))
			{
				return;
			}

			_activeLevel = level;

			_activeServant = activeServant;

			CardSlotImagePath = string.Format("Image/Lv{0}CardSlot", level);

			if (activeServant != null)
			{
				_activeServantCard.ActiveServant = activeServant;

				_activeServantCard.gameObject.SetActive(true);
			}
			else
			{
				_activeServantCard.gameObject.SetActive(false);
			}

			_titleText.text = recipe.FullName;

			if (level < GameDataManager.Record.MaxSlotUpgradeLevel)
			{
				// The cost table is indexed by level minus one, so level 1 reads entry 0. At
				// MaxSlotUpgradeLevel or above, both buttons are hidden.
				_slotUpgradeButton.Quantity = GameDataManager.Record.ServantSlotUpgradeCostsAsRPoint[level - 1];

				_slotUpgradeButton.gameObject.SetActive(true);

				_slotUpgradeButton2.Quantity = GameDataManager.Record.ServantSlotUpgradeCostsAsRPoint[level - 1];

				_slotUpgradeButton2.gameObject.SetActive(true);
			}
			else
			{
				_slotUpgradeButton .gameObject.SetActive(false);

				_slotUpgradeButton2.gameObject.SetActive(false);
			}

			_candidateListBox.Clear();

			{
				// Candidates run from the slot level down to 1, with three roles per level, and
				// the card matching the hired servant's role and level is skipped. Example: level
				// 2 with a hired level-1 Neck servant gives Mouth, Neck and Belly at level 2, then
				// Mouth and Belly at level 1, for five cards.
				for (int i = level; i > 0; --i)
				{
					foreach (ServantRoleType role in _roles)
					{
						if (activeServant != null)
						{
							if ((activeServant.Record.Role == role) && (activeServant.Record.Level == i))
							{
								continue;
							}
						}

						_candidateListBox.Add<ServantCard>
							(t => t.SetServantCandidate(role, ItemRoleType.PartResourceCard, i, _targetIndex, recipe));
					}
				}
			}
		}

		#endregion

		#region ## UI event handlers ##

		public void OnUpgradeButtonClick()
		{
			Recipe recipe=CharacterManager.Me.RecipeCenter.Active;
			CharacterManager.Me.Command.RecipeKeyForAbilityUpgrade = recipe.Record.Key;
            // The command takes a one-based slot, so index 0 is sent as 1.
            CharacterManager.Me.Command.RecipeSlotNumber = _targetIndex + 1;

			AudioManager.PlayFx("AudioSource/SlotUpgrade");
		}

		public void OnUpgradeButton2Click()
		{
			Recipe recipe=CharacterManager.Me.RecipeCenter.Active;
			CharacterManager.Me.Command.RecipeKeyForAbilityUpgrade2 = recipe.Record.Key;
            CharacterManager.Me.Command.RecipeSlotNumber = _targetIndex + 1;

			AudioManager.PlayFx("AudioSource/SlotUpgrade");
		}

		#endregion

		/// <summary>
		/// With the cache cleared, the first OnUpdate after the window is enabled again rebuilds
		/// everything.
		/// </summary>
		private void ProductServantSlotInfoWindow_OnDisabled()
		{
			_candidateListBox.Clear();

			_activeLevel = 0;

			_activeServant = null;
		}

		public void Show(int index)
		{
			_targetIndex = index;

			// A new target is drawn afresh, even with the same servant and level as the last one.
			_activeLevel = 0;

			gameObject.SetActive(true);

			OnUpdate();
		}

		#region ## Public properties ##

		private string CardSlotImagePath
		{
			set
			{
				Sprite sprite=Resources.Load<Sprite>(value);

				// If no sprite exists at the path, a transparent image is used so no stale frame
				// stays visible.
				if (sprite == null)
				{
					sprite = Resources.Load<Sprite>("Image/Transparent");
				}

				_cardSlotImage.overrideSprite = sprite;
			}
		}

		#endregion
	}
}
