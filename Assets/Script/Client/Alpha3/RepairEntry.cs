/*
 * One row of the repair list, bound to a Repair through ActiveRepair, which RepairListUpdater sets
 * when it adds the row. OnUpdate copies the repair's title, progress, rewards and item-back icon
 * into the UI fields, and enables the fulfill button once the repair is done. Clicking fulfill
 * queues AddRepairDone for the record's instance. Clicking the name closes all windows and opens
 * the workshop recipe if there is one; otherwise it shows a notice naming the item part found by
 * the record's ObjectKey.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class RepairEntry : ListenerObject
    {
        private Repair _activeRepair;
        public Text _descriptionText;
        public Button _fulfillButton;
        public Text _reward1Text;
        public Text _reward2Text;
        public Image _reward3IconImage;
        public Text _reward3Text;

        public Repair ActiveRepair
        {
            get { return _activeRepair; }
            set { _activeRepair = value; }
        }

        /// <summary>
        /// Write-only: loads the sprite at the given Resources path and falls back to
        /// Image/Transparent when nothing loads, as with the empty path OnUpdate passes when there
        /// is no item back.
        /// </summary>
        private string IconImagePath
        {
            set
            {
                var sprite = Resources.Load<Sprite>(value);

                if (sprite == null)
                {
                    sprite = Resources.Load<Sprite>("Image/Transparent");
                }

                _reward3IconImage.overrideSprite = sprite;
            }
        }

        private void Awake()
        {
            ItemListening = true;
            RepairListening = true;
        }

        public void OnFulfillButtonClick()
        {
            CharacterManager.Me.Command.AddRepairDone(_activeRepair.Record.InstanceId);
        }

        public void OnNameClick()
        {
            var recipe = _activeRepair.Recipe;
            if (recipe != null)
            {
                MainLoop.CloseAllWindows();
                MainLoop.FindWindow<WorkshopWindow>().ShowRecipeDetail(recipe);
            }
            else
            {
                var itemPart = GameDataManager.GetItemPartByKey(_activeRepair.Record.ObjectKey);
                NoticeBoxPanel.Show(
                    string.Format(LocaleStringManager.Table["$c_repairguide"],
                        LocaleStringManager.Table[itemPart.DisplayName]), 3, true);
            }
        }

        protected override void OnUpdate()
        {
            // Shows the localized title with the current and required quantity in N0 format, e.g.
            // "Title (1,200/5,000)".
            _descriptionText.text = string.Format("{0} ({1:N0}/{2:N0})",
                LocaleStringManager.Table[_activeRepair.Title], _activeRepair.CurrentObjectQuantity,
                _activeRepair.Record.ObjectQuantity);

            _fulfillButton.interactable = _activeRepair.Done;

            _reward1Text.text = _activeRepair.Record.RewardPoint.ToString("N0");

            _reward2Text.text = _activeRepair.Record.Exp.ToString("N0");

            _reward3Text.text = _activeRepair.Record.ItemBackQuantity.ToString("N0");
            IconImagePath = _activeRepair.ItemBack?.Record.IconImagePath ?? string.Empty;
        }
    }
}
