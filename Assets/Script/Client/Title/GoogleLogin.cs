using UnityEngine;

namespace Assets.Script.Client.Title
{
    /// <summary>
    /// Button handler that starts the Google Play Games login.
    /// </summary>
    public class GoogleLogin : MonoBehaviour
    {
        public void OnClick() =>
            LoginManager.LoginViaGoogle();
    }
}
