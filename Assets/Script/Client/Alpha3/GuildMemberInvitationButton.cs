/*
 * Drives a search for a character to invite into the guild. OnClick writes the typed name and a
 * zero position into the search command. OnUpdate then reacts to the search result: it opens the
 * character selector panel with the typed keyword, or it shows a no-results box. Picking a
 * character in that panel records its instance id as the invitation target and confirms with a
 * message box. The panel's OnSelected handler is attached while this object is enabled and
 * detached when it is disabled.
 */
namespace Assets.Script.Client.Alpha3 
{
    using UnityEngine.UI;
    using UnityEngine;
    using System.Linq;

    [RequireComponent(typeof(Button))]
    public class GuildMemberInvitationButton : ListenerObject
    {
        public CharacterSelectorPanel _characterSelectorPanel;
        public InputField _nameInputField;

        void Awake()
        {
            CharacterSearchListening = true;
            OnDisabled += GuildMemberInvitationButton_OnDisabled;
            OnEnabled += GuildMemberInvitationButton_OnEnabled;
        }

        void _characterSelectorPanel_OnSelected(Character character)
        {
            CharacterManager.Me.Command.GuildMemberInvitationCharacterInstanceId = character.Record.InstanceId;

            MessageBoxPanel.ShowOkOnly($"{character.Record.NameWithTag} 님을 길드로 초대했습니다.");
        }

        void GuildMemberInvitationButton_OnDisabled()
        {
            _characterSelectorPanel.OnSelected -= _characterSelectorPanel_OnSelected;
        }

        void GuildMemberInvitationButton_OnEnabled()
        {
            // This pairs with the removal in the disable handler, so enabling the object again
            // does not stack a second handler.
            _characterSelectorPanel.OnSelected += _characterSelectorPanel_OnSelected;

            _nameInputField.text = string.Empty;

            // The field was just cleared, so this call disables the button until a non-blank name
            // is typed.
            OnValueChanged(string.Empty);
        }

        public void OnClick()
        {
            CharacterManager.Me.Command.CharacterSearchName = _nameInputField.text;
            // The position is reset to zero so each new name starts its search from the beginning.
            CharacterManager.Me.Command.CharacterSearchPosition = 0;
        }

        protected override void OnUpdate()
        {
            // When there are any results, the selector panel opens and receives the current field
            // text as its keyword.
            if (CharacterManager.SearchResult.Any())
            {
                _characterSelectorPanel.Keyword = _nameInputField.text;
                _characterSelectorPanel.gameObject.SetActive(true);
            }
            else
            {
                // A blank name with no results stays silent, so reopening the panel with an empty
                // field shows no false "nothing found" box; so does an empty later page, which the
                // open panel answers.
                if (!string.IsNullOrWhiteSpace(_nameInputField.text) && !_characterSelectorPanel.gameObject.activeSelf)
                {
                    MessageBoxPanel.ShowOkOnly($"검색된 캐릭터들이 없습니다.");
                }
            }
        }

        public void OnValueChanged(string value)
        {
            // Whitespace counts as blank, so a name of only spaces leaves the button disabled.
            GetComponent<Button>().interactable = !string.IsNullOrWhiteSpace(value);
        }
    }
}
