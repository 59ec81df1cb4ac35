/*
 * Clicking shows the localized explanation for three seconds and confirms the shine under the
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Button))]
    public class ExplainButton : MonoBehaviour
    {
        // -----
        // variables
        // -----
        public string _description;
        // -----
        // event handlers
        // -----
        public void OnClick()
        {
            NoticeBoxPanel.Show(LocaleStringManager.Table[_description], 3f, true);
            // GetComponentInChildren skips inactive objects by default, so once the shine is
            // confirmed and hidden, later clicks find none.
            ExplainShiningAnimation shiningAnimation = GetComponentInChildren<ExplainShiningAnimation>();
            if (shiningAnimation != null)
            {
                shiningAnimation.Confirm();
            }
        }
    }
}
