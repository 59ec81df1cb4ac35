/*
 * Requests resurrection on click when the player's cash covers the record's resurrection cost;
 * otherwise it opens the shop window. OnUpdate keeps the cost text current, and Awake turns on
 * character and item listening.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    [RequireComponent(typeof(Button))]
    public class ResurrectionButton : ListenerObject
    {
        #region Life Cycle

        private void Awake()
        {
            CharacterListening = true;
            ItemListening = true;
        }

        #endregion

        public void OnClick()
        {
            if (CharacterManager.Me.ItemCenter.HasCash(CharacterManager.Me.Record.ResurrectionCostAsCash))
            {
                CharacterManager.Me.Command.Resurrection = true;
            }
            else
            {
                _shopWindow.gameObject.SetActive(true);
            }
        }

        protected override void OnUpdate()
        {
            _quantityText.text = CharacterManager.Me.ResurrectionCostString;
        }

        #region Fields

        public Text _quantityText;
        public GameObject _shopWindow;

        #endregion
    }
}
