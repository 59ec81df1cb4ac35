/*
 * Activates this panel when GameStateHelper raises OnPlayWin, after stopping all audio and playing
 * the win effect. Unsubscribing in OnDestroy leaves the static event holding no destroyed panel.
 */
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class WinPanel : MonoBehaviour 
    {
        private void Awake()
        {
            GameStateHelper.OnPlayWin += GameStateHelper_OnWin;
        }

        private void GameStateHelper_OnWin()
        {
            AudioManager.StopAll();
            AudioManager.PlayFx("AudioSource/Win");
            gameObject.SetActive(true);
        }
        
        private void OnDestroy()
        {
            GameStateHelper.OnPlayWin -= GameStateHelper_OnWin;
        }
    }
}
