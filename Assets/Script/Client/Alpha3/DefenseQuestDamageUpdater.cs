/*
 * Writes the active defense quest's stage number and total damage into this object's text. The
 * damage is white when the stage's durability can absorb it and orange-red when it cannot. Any
 * damage reduction of the stage is appended as a percentage. With no active quest the text is
 * cleared.
 */
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Text))]
    public class DefenseQuestDamageUpdater : ListenerObject
    {
        Text _text;

        public DefenseQuestDamageUpdater()
        {
        }

        void Awake()
        {
            DefenseQuestListening    = true;
            StageListening           = true;
            _text                    = GetComponent<Text>();
        }

        protected override void OnUpdate()
        {
            var quest    = CharacterManager.Me.DefenseQuestCenter.Active;
            if (quest == null)
            {
                _text.text    = string.Empty;
                return;
            }

            var stage         = CharacterManager.Me.StageCenter.Active;
            // Durability equal to the damage still counts as covered and shows white.
            var messageColor    = stage.Durability >= quest.TotalDamage ? "#FFFFFF" : "#FF4500";
            // The reduction is the part of the damage that the stage's damage rate removes: a rate
            // of 0.8 gives 0.2, printed by the P0 format as ▼20%.
            var damageReduction = 1.0f - stage.Record.DamageRate;
            if (damageReduction > 0.0f)
                _text.text    = $"{quest.Record.Stage}. {LocaleStringManager.Table["$c_damage"]} : <color={messageColor}>{quest.TotalDamage:N0}</color> (<color=#ADFF2F>▼{damageReduction:P0}</color>)";
            else
                _text.text    = $"{quest.Record.Stage}. {LocaleStringManager.Table["$c_damage"]} : <color={messageColor}>{quest.TotalDamage:N0}</color>";
        }
    }
}
