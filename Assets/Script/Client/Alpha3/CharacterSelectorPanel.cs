/*
 * Lists the characters found by a name search and pages in more as the list is scrolled. The list
 * is cleared each time the panel is enabled. Each update appends the current search result as
 * rows, and a click on a row is forwarded through OnSelected before the panel hides itself.
 * Reaching the scroll limit sends a new search for the same keyword, starting at the number of
 * rows already listed.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class CharacterSelectorPanel : ListenerObject
    {
        /// <summary>
        /// Set through Keyword; it is reused for every follow-up page request.
        /// </summary>
        string   _keyword;
        public ListBox _listBox;

        void Awake()
        {
            CharacterSearchListening      =  true;
            OnEnabled                     += CharacterSelectorPanel_OnEnabled;
        }

        void CharacterSelectorEntry_OnSelected(Character character)
        {
            if (OnSelected != null)
                OnSelected(character);

            // Hides the panel after the selection has been passed on.
            gameObject.SetActive(false);
        }

        void CharacterSelectorPanel_OnEnabled()
        {
            // Starting from an empty list on each opening is what lets OnUpdate tell a first page
            // from a later one.
            _listBox.Clear();
        }

        public void OnScrollValueChanged(Vector2 pos)
        {
            // Fires only at the limit of the vertical scroll. With 20 rows listed, the next search
            // is sent with position 20.
            if (pos.y >= 1.0f)
            {
                CharacterManager.Me.Command.CharacterSearchName      = _keyword;
                CharacterManager.Me.Command.CharacterSearchPosition  = _listBox.All.Count();
            }
        }

        protected override void OnUpdate()
        {
            // An empty first page closes the panel with a message instead of showing an empty list;
            // an empty later page leaves the rows already listed.
            if (!CharacterManager.SearchResult.Any() && !_listBox.All.Any())
            {
                MessageBoxPanel.ShowOkOnly("해당 이름을 가진 캐릭터를 찾을 수 없습니다.", null);
                gameObject.SetActive(false);
                return;
            }

            // Rows are appended, never replaced, so each page adds to the ones before it.
            foreach (var row in CharacterManager.SearchResult)
            {
                _listBox.Add<CharacterSelectorEntry>(entry =>
                                                     {
                                                         entry.ActiveCharacter    =  row;
                                                         entry.OnSelected         += CharacterSelectorEntry_OnSelected;
                                                     });
            }

            _listBox.SetViewHeight();
        }

        public event Action<Character> OnSelected;

        public string Keyword
        {
            set => _keyword = value;
        }
    }
}
