/*
 * On click, finds the scene's PacketManagerChecker and calls its Resume method.
 */
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class ResumeButton : MonoBehaviour
    {
        public void OnClick()
        {
            var packetManager = FindObjectOfType<PacketManagerChecker>();
            packetManager.Resume();
        }
    }
}
