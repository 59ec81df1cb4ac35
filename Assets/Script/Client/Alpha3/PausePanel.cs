/*
 * Shows this panel on the static GameStateHelper pause event and hides it on resume, unsubscribing
 * both handlers when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class PausePanel : MonoBehaviour
    {
        public Button _button;

        private void Awake()
        {
            GameStateHelper.OnPause += GameStateHelper_OnPause;
            GameStateHelper.OnResume += GameStateHelper_OnResume;
        }

        private void GameStateHelper_OnPause()
        {
            gameObject.SetActive(true);
            // The button is made interactable again each time the panel opens.
            _button.interactable = true;
        }

        private void GameStateHelper_OnResume()
        {
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            GameStateHelper.OnPause -= GameStateHelper_OnPause;
            GameStateHelper.OnResume -= GameStateHelper_OnResume;
        }
    }
}
