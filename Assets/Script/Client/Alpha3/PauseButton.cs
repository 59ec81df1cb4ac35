/*
 * Pauses through the first PacketManagerChecker found in the scene when clicked.
 */
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class PauseButton : MonoBehaviour
    {
        public void OnClick()
        {
            var checker = FindObjectOfType<PacketManagerChecker>();
            checker.Pause();
        }
    }
}
