/*
 * One row of the character search list: setting a character fills in the name text, and a click
 * raises OnSelected with that character.
 */
using System;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class CharacterSelectorEntry : MonoBehaviour
    {
        Character _activeCharacter;
        public Text _nameText;

        public CharacterSelectorEntry()
        {
        }

        public Character ActiveCharacter
        {
            get => _activeCharacter;
            // Reads the value's Record right away, so a null character cannot be assigned.
            set
            {
                _activeCharacter = value;
                _nameText.text = _activeCharacter.Record.NameWithTag;
            }
        }

        public void OnClick()
        {
            // A click with no subscribers does nothing.
            if (OnSelected == null)
                return;

            OnSelected(_activeCharacter);
        }

        public event Action<Character> OnSelected;
    }
}
