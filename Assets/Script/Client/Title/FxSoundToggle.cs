/*
 * Two-way binding between a Toggle and Configuration.FxSound: the toggle takes the setting on each
 * enable and writes back on every change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Title
{
    [RequireComponent(typeof(Toggle))]
    public class FxSoundToggle : MonoBehaviour
    {
        void OnEnable()
        {
            GetComponent<Toggle>().isOn = Configuration.FxSound;
        }

        public void OnValueChanged(bool value)
        {
            Configuration.FxSound = value;
        }
    }
}
