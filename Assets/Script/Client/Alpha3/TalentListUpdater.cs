/*
 * Fills a list box with one talent entry per index, pairing each talent id with the display name
 * and explanation at the same position in three parallel arrays from the game record.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class TalentListUpdater : MonoBehaviour
    {
        public ListBox2 _listBox;

        private void Start()
        {
            // Using the shortest of the three lengths keeps every index valid in all arrays; with
            // lengths 10, 9 and 10, only 9 entries are added.
            var count = Mathf.Min(
                GameDataManager.Record.OrderedTalents.Length,
                GameDataManager.Record.OrderedTalentsDisplayName.Length,
                GameDataManager.Record.OrderedTalentsExplains.Length);

            for (int i = 0; i < count; i++)
            {
                _listBox.Add<TalentEntry>(t =>
                {
                    t.Id = GameDataManager.Record.OrderedTalents[i];
                    t.DisplayName = GameDataManager.Record.OrderedTalentsDisplayName[i];
                    t.Explains = GameDataManager.Record.OrderedTalentsExplains[i];
                });
            }
        }
    }
}
