/*
 * Login button whose label and action follow Configuration.Platform. On Guest it reads "Logout"
 * and calls LoginViaGuest; otherwise it offers Facebook sign-in and calls LoginViaFacebook. The
 * label is set in Awake and refreshed on every login event.
 */
using Assets.Script.Packets;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Title
{
    using System;

    public class FacebookSettingButton : MonoBehaviour
    {
        public Text _text;

        void Awake()
        {
            GameStateHelper.OnLogin += new Action(GameStateHelper_OnLogin);
            GameStateHelper_OnLogin();
        }

        void GameStateHelper_OnLogin()
        {
            if (Configuration.Platform == PlatformType.Guest)
                _text.text = "Logout";
            else
                _text.text = "Sign in with Facebook";
        }

        public void OnClick()
        {
            if (Configuration.Platform == PlatformType.Guest)
            {
                LoginManager.LoginViaGuest();
                return;
            }

            LoginManager.LoginViaFacebook();
        }

        void OnDestroy()
        {
            // A new delegate for the same method on this instance removes the one added in Awake,
            // so the static event stops holding the destroyed object.
            GameStateHelper.OnLogin -= new Action(GameStateHelper_OnLogin);
        }
    }
}
