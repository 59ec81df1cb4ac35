/*
 * Fills the delivery list once at start with one DeliveryEntry per item part in the game data,
 * ordered by localized display name.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class DeliveryListUpdater : MonoBehaviour
    {
        // -----
        // variables
        // -----
        public ListBox2 _listBox;

        // -----
        // event handlers
        // -----
        private void Start()
        {
            foreach (var row in GameDataManager.Record.ItemPartData.OrderBy(t => LocaleStringManager.Table[t.DisplayName]))
            {
                // The initializer hands each new entry its part row, which the entry reads on
                // every update.
                _listBox.Add<DeliveryEntry>(t => t.Data = row);
            }
        }
    }
}
