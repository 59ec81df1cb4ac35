/*
 * Fills the defense quest gauge image with the stage's defense points as a share of the stage's
 * maximum, and shifts its color from light orange toward orange-red as it fills.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Image))]
    public class DefenseQuestGaugeUpdater : ListenerObject
    {
        public DefenseQuestGaugeUpdater()
        {
        }

        void Awake()
        {
            DefenseQuestListening    = true;
            StageListening           = true;
        }

        protected override void OnUpdate()
        {
            if (CharacterManager.Me.DefenseQuestCenter.Active == null)
            {
                return;
            }

            var stage         = CharacterManager.Me.StageCenter.Active;
            // The cast to float avoids integer division: 50 points of 200 gives 0.25. The result
            // is capped at 1.
            var fillAmount       = Mathf.Min((float) stage.Record.DefenseQuestPoint / stage.DefenseQuestMaxPoint, 1.0f);
            GetComponent<Image>().fillAmount = fillAmount;
            // The same fill share picks the color between the two endpoints.
            GetComponent<Image>().color      = Color.Lerp(new Color(1.0f, 0.62745f, 0.47843f), new Color(1.0f, 0.27f, 0.0f), fillAmount);
        }
    }
}
