/*
 * Shows this panel with a lose sound on defeat and hides it with a resurrection sound on
 * resurrection, listening to static GameStateHelper events.
 */
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class LosePanel : MonoBehaviour
    {
        private void Awake()
        {
            GameStateHelper.OnDefeat += GameStateHelper_OnDefeat;
            GameStateHelper.OnResurrected += GameStateHelper_OnResurrected;
        }

        private void GameStateHelper_OnDefeat()
        {
            // Every playing sound is stopped first, so the effect is heard alone.
            AudioManager.StopAll();
            AudioManager.PlayFx("AudioSource/Lose");
            gameObject.SetActive(true);
        }

        private void GameStateHelper_OnResurrected()
        {
            AudioManager.StopAll();
            AudioManager.PlayFx("AudioSource/Resurrection");
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            // The static events would otherwise keep a reference to this destroyed component and
            // go on calling it.
            GameStateHelper.OnDefeat -= GameStateHelper_OnDefeat;
            GameStateHelper.OnResurrected -= GameStateHelper_OnResurrected;
        }
    }
}
