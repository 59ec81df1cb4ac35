/*
 * Keeps a toggle in step with the guild's automatic acceptance setting for the guild master. A
 * change by the user sends a command and locks the toggle, and TimeOut unlocks it five seconds
 * later.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Toggle))]
    public class GuildAutomaticAcceptanceUpdater : ListenerObject
    {
        // -----
        // event handlers
        // -----
        private void Awake()
        {
            GuildListening = true;
            GuildRequestListening = true;
            OnEnabled += GuildAutomaticAcceptanceUpdater_OnEnabled;
        }

        private void GuildAutomaticAcceptanceUpdater_OnEnabled()
        {
            // A toggle still locked when the object is enabled again gets a fresh five-second
            // unlock.
            if (!GetComponent<Toggle>().interactable)
            {
                Invoke(nameof(TimeOut), 5);
            }
        }

        protected override void OnUpdate()
        {
            // Only a master's toggle is synced from the record; for other characters it is left as
            // it is.
            if (CharacterManager.Me.GuildCenter.Master)
            {
                GetComponent<Toggle>().isOn = CharacterManager.Me.GuildCenter.Active.Record.AutomaticAcceptance;
            }
        }

        // -----
        // methods
        // -----
        public void OnValueChanged(bool value)
        {
            // A value equal to the record, such as one OnUpdate writes, sends nothing; only a real
            // change sends the command and locks the toggle.
            if (value != CharacterManager.Me.GuildCenter.Active.Record.AutomaticAcceptance)
            {
                CharacterManager.Me.Command.GuildSettingsAutomaticAcceptance = value;
                GetComponent<Toggle>().interactable = false;
                Invoke(nameof(TimeOut), 5);
            }
        }

        private void TimeOut()
        {
            GetComponent<Toggle>().interactable = true;
        }
    }
}
