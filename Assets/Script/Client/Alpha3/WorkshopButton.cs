/*
 * Click handler that tells the linked workshop window to show its recipe view.
 */
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class WorkshopButton : MonoBehaviour
    {
        public WorkshopWindow _workshopWindow;

        public void OnClick()
        {
            _workshopWindow.ShowRecipe();
        }
    }
}
