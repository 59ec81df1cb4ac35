/*
 * Opens the home window and selects one of its toggles by index; ShowAndSelectTech opens it on the
 * toggle at index 2.
 */
namespace Assets.Script.Client.Alpha3 
{
    using DataType;
    using UnityEngine;
    using UnityEngine.UI;

    public class HomeWindow : MonoBehaviour
    {
        public Toggle[] _toggles;

        void Show(int index)
        {
            gameObject.SetActive(true);

            // An index past the end of the toggle array only opens the window and selects nothing.
            if (index < _toggles.Length)
            {
                _toggles[index].isOn = true;
            }
        }

        public void ShowAndSelectTech(ResearchIdType id)
        {
            Show(2);
        }
    }
}
