/*
 * Reports the shop window to GameStateHelper as open when this object is enabled and closed when
 * it is disabled.
 */
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class ShopWindow : MonoBehaviour
    {
        private void OnDisable()
        {
            GameStateHelper.CloseShopWindow();
        }

        private void OnEnable()
        {
            GameStateHelper.OpenShopWindow();
        }
    }
}
