/*
 * Keeps the repair list box in step with the character's RepairCenter. On each OnUpdate it removes
 * rows whose repair is gone, adds a RepairEntry for each new repair, and then re-sorts the whole
 * list. Rows are matched to repairs through Contains, so the repair objects' own equality decides
 * what counts as the same repair.
 */
using Assets.Script.Client.Alpha3;
using System.Linq;
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class RepairListUpdater : ListenerObject
    {
        public ListBox2 _listBox;

        private void Awake()
        {
            RepairListening = true;
        }

        protected override void OnUpdate()
        {
            var entries = _listBox.GetAllEntries<RepairEntry>().ToArray();

            var newValues = CharacterManager.Me.RepairCenter.All.ToArray();

            // 삭제 기능
            var removeTargets = entries.Where(entry => !newValues.Contains(entry.ActiveRepair)).ToArray();
            foreach (var entry in removeTargets)
            {
                _listBox.Remove(entry.gameObject);
            }

            // 추가 기능
            {
                // entries still holds the rows removed above, but their repairs are absent from
                // newValues, so they cannot block an add.
                var currentValues = entries.Select(entry => entry.ActiveRepair).ToArray();
                var addTargets = newValues.Where(row => !currentValues.Contains(row)).ToArray();
                foreach (var value in addTargets)
                {
                    _listBox.Add<RepairEntry>(t => { t.ActiveRepair = value; });
                }
            }

            // Sorts by group, experience, object level and object quantity ascending, then by
            // object display name, then by larger item-back quantity first, and last by the
            // localized item-back name.
            _listBox.Sort<RepairEntry>(
                sortEntries =>
                    sortEntries.OrderBy(t => t.ActiveRepair.Record.Group)
                        .ThenBy(t => t.ActiveRepair.Record.Exp)
                        .ThenBy(t => t.ActiveRepair.Record.ObjectLevel)
                        .ThenBy(t => t.ActiveRepair.Record.ObjectQuantity)
                        .ThenBy(t => t.ActiveRepair.ObjectDisplayName)
                        .ThenByDescending(t => t.ActiveRepair.Record.ItemBackQuantity)
                        .ThenBy(t => LocaleStringManager.Table[t.ActiveRepair.ItemBackDisplayName])
                        .ToArray());
        }
    }
}
