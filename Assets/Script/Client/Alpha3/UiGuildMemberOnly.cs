/*
 * Shows its own game object only while the current character's GuildCenter.Master is false,
 * re-checked on character-driven updates.
 */
using UnityEngine;

namespace Assets.Script.Client.Alpha3
{
    public class UiGuildMemberOnly : ListenerObject
    {
        private void Awake()
        {
            CharacterListening = true;
        }

        protected override void OnUpdate()
        {
            gameObject.SetActive(!CharacterManager.Me.GuildCenter.Master);
        }
    }
}
