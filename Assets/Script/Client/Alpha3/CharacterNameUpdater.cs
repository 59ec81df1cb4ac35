/*
 * Writes the player character's full name into a text field from the listener's update.
 */
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class CharacterNameUpdater : ListenerObject
    {
        public Text _text;

        public CharacterNameUpdater()
        {
        }

        void Awake()
        {
            CharacterListening = true;
        }

        protected override void OnUpdate()
        {
            _text.text = CharacterManager.Me.FullName;
        }
    }
}
