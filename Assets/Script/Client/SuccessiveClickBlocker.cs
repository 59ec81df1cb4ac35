/*
 * Makes a button one-shot until its object is re-enabled: the first click turns it
 * non-interactable, and OnEnable makes it clickable again. If an AssetButtonUpdater sits on the
 * same object, its condition is hooked to report false while the button is blocked.
 */
namespace Assets.Script.Client
{
    using Assets.Script.Client.Alpha3;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Button))]
    public class SuccessiveClickBlocker : MonoBehaviour
    {
        bool _blocked;

        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                GetComponent<Button>().interactable = false;
                _blocked = true;
            });
            AssetButtonUpdater buttonUpdater = GetComponent<AssetButtonUpdater>();
            if (buttonUpdater != null)
            {
                // Keeps the updater's condition false from the first click until the next
                // OnEnable.
                buttonUpdater.OnCondition += new Func<bool>(() => !_blocked);
            }
        }
        
        void OnEnable()
        {
            GetComponent<Button>().interactable = true;
            _blocked = false;
        }
    }
}
