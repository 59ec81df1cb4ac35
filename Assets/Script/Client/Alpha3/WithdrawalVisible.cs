/*
 * Keeps its game object active only when the current culture name is exactly "ko-KR", checked once
 * in Awake.
 */
using System.Globalization;
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class WithdrawalVisible : MonoBehaviour
    {
        private void Awake()
        {
            gameObject.SetActive(CultureInfo.CurrentCulture.Name == "ko-KR");
        }
    }
}
