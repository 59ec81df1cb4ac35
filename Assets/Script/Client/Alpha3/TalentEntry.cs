/*
 * Shows one talent research. The setters give its id, a locale key for its name and locale keys
 * for its per-level explanations, and each OnUpdate reads the level from the active research. A
 * locked talent shows colour-tagged text and the two open buttons. An unlocked one shows its level
 * in the name, the previous and current explanations and the upgrade buttons while the level is
 * below the number of explanations, and the complete marker once it reaches it. Each button writes
 * the id into its own command field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Script.DataType;

namespace Assets.Script.Client.Alpha3
{
    public class TalentEntry : ListenerObject
    {
        public GameObject _completeObject;
        public Text _descriptionText;
        private string _displayName;
        private string[] _explains;
        private ResearchIdType _id;
        public Text _nameText;
        public AssetButtonUpdater _openButton;
        public AssetButtonUpdater _openButton2;
        public AssetButtonUpdater _upgradeButton;
        public AssetButtonUpdater _upgradeButton2;

        public string DisplayName
        {
            set { _displayName = value; }
        }

        /// <summary>
        /// Locale keys indexed by level. The list needs at least one entry, and its length is the
        /// level at which the talent counts as complete.
        /// </summary>
        public string[] Explains
        {
            set { _explains = value; }
        }

        public ResearchIdType Id
        {
            set { _id = value; }
        }

        private void Awake()
        {
            ItemListening = true;
            StageListening = true;
        }

        /// <summary>
        /// The two open buttons and two upgrade buttons write the same id into separate command
        /// fields: SlotOpen and SlotOpen3, SlotUpgrade and SlotUpgrade2. The upgrade buttons also
        /// play the upgrade sound.
        /// </summary>
        public void OnOpenButtonClick()
        {
            CharacterManager.Me.Command.SlotOpen = _id;
        }

        public void OnOpenButton2Click()
        {
            CharacterManager.Me.Command.SlotOpen3 = _id;
        }

        public void OnUpgradeButtonClick()
        {
            CharacterManager.Me.Command.SlotUpgrade = _id;

            AudioManager.PlayFx("AudioSource/SlotUpgrade");
        }

        public void OnUpgradeButton2Click()
        {
            CharacterManager.Me.Command.SlotUpgrade2 = _id;

            AudioManager.PlayFx("AudioSource/SlotUpgrade");
        }

        protected override void OnUpdate()
        {
            // Nothing is refreshed while no research is active, so the entry keeps its previous
            // texts.
            var research = CharacterManager.Me.ResearchCenter.Active;
            if (research == null)
            {
                return;
            }

            var level = research.GetLevel(_id);
            // The level is clamped into the explanation list, so a level past its end reuses the
            // last entry.
            var text = LocaleStringManager.Table[_explains[Mathf.Clamp(level, 0, _explains.Length - 1)]];

            if (research.IsUnlock(_id))
            {
                _openButton.gameObject.SetActive(false);
                _openButton2.gameObject.SetActive(false);
                // Only levels above 1 get a prefix; level 2 shows "+2 " before the name.
                if (level > 1)
                {
                    _nameText.text = String.Format("+{0} {1}", level, LocaleStringManager.Table[_displayName]);
                }
                else
                {
                    _nameText.text = LocaleStringManager.Table[_displayName];
                }

                // With three explanations, levels 0 to 2 can still be upgraded, and level 3 is
                // complete, showing the last explanation and the complete marker.
                if (level < _explains.Length)
                {
                    // From level 1 on, the description pairs the previous level's explanation with
                    // the current one, split by a line break; at level 0 only the current one
                    // appears.
                    if (level > 0)
                    {
                        _descriptionText.text =
                            string.Format(LocaleStringManager.Table["$c_talentdesc1"],
                                LocaleStringManager.Table[_explains[Mathf.Clamp(level - 1, 0, _explains.Length - 1)]],
                                Environment.NewLine,
                                text);
                    }
                    else
                    {
                        _descriptionText.text = string.Format(LocaleStringManager.Table["$c_talentdesc2"],
                            text);
                    }
                    _completeObject.SetActive(false);
                    _upgradeButton.gameObject.SetActive(true);
                    _upgradeButton2.gameObject.SetActive(true);
                    // The gold cost on the second upgrade button is looked up by the current
                    // level.
                    _upgradeButton2.Quantity = GameDataManager.Record.TalentSlotUpgradeCostsAsGold[level];
                }
                else
                {
                    _descriptionText.text = String.Format(LocaleStringManager.Table["$c_talentdesc3"], text);
                    _completeObject.SetActive(true);
                    _upgradeButton.gameObject.SetActive(false);
                    _upgradeButton2.gameObject.SetActive(false);
                }
            }
            else
            {
                // A locked talent wraps name and description in a rich-text colour tag and shows
                // the open buttons, the second priced in research points from the active stage.
                _descriptionText.text = string.Format("<Color=#A9A9A9>{0}</Color>", text);
                _nameText.text = string.Format("<Color=#A9A9A9>{0}</Color>", LocaleStringManager.Table[_displayName]);
                _completeObject.SetActive(false);
                _openButton.gameObject.SetActive(true);
                _openButton2.gameObject.SetActive(true);
                _openButton2.Quantity = CharacterManager.Me.StageCenter.Active.Record.TalentPriceAsRPoint;
                _upgradeButton.gameObject.SetActive(false);
                _upgradeButton2.gameObject.SetActive(false);
            }
        }
    }
}
