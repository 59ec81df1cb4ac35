/*
 * Click handler that tells the linked workshop window to show its resource view.
 */
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class WarehouseButton : MonoBehaviour
    {
        public WorkshopWindow _workshopWindow;

        public void OnClick()
        {
            _workshopWindow.ShowResource();
        }
    }
}
