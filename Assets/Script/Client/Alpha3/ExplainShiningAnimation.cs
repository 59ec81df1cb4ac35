/*
 * Shows a shine until the profile's explain flag for _key is set. Confirm, called here or by
 * ExplainButton, sets the flag and hides the shine.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class ExplainShiningAnimation : MonoBehaviour
    {
        // -----
        // variables
        // -----
        public string _key;
        // -----
        // event handlers
        // -----
        public void Apply()
        {
            if (GameStateHelper.Ready)
            {
                gameObject.SetActive(!CharacterManager.Me.Profile.GetExplainFlag(_key));
            }
        }

        public void Confirm()
        {
            CharacterManager.Me.Profile.SetExplainFlag(_key, true);
            gameObject.SetActive(false);
        }

        private IEnumerator Start()
        {
            // Profile data is read only after GameStateHelper.Ready. A flag already set at start
            // hides the shine at once and writes the flag as true again.
            yield return new WaitUntil(() => GameStateHelper.Ready);
            if (CharacterManager.Me.Profile.GetExplainFlag(_key))
            {
                Confirm();
            }
        }
    }
}
