/*
 * Button handler that starts a Facebook login through LoginManager.
 */
using UnityEngine;

namespace Assets.Script.Client.Title
{
    public class FacebookLogin : MonoBehaviour
    {
        public void OnClick() =>
            LoginManager.LoginViaFacebook();
    }
}
