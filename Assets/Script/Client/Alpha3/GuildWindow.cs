/*
 * Opens the guild window. It shows the guild tab when the player's record has a non-zero guild
 * instance id, and the no-guild tab otherwise. OnClick opens the window only once GameStateHelper
 * reports ready, and picks the tab before the window becomes active.
 */
namespace Assets.Script.Client.Alpha3 
{
    public class GuildWindow : ListenerObject
    {
        public GuildTab _guildTab;
        public NoGuildTab _noGuildTab;

        void Awake()
        {
            CharacterListening = true;
            GuildListening = true;
            GuildRequestListening = true;
        }

        public void OnClick()
        {
            if (GameStateHelper.Ready)
            {
                // The tab is chosen before activation, so the window never appears with the wrong
                // tab showing.
                OnUpdate();
                gameObject.SetActive(true);
            }
        }

        protected override void OnUpdate()
        {
            if (CharacterManager.Me.Record.GuildInstanceId != 0)
            {
                _guildTab.gameObject.SetActive(true);
                _noGuildTab.gameObject.SetActive(false);
            }
            else
            {
                _guildTab.gameObject.SetActive(false);
                _noGuildTab.gameObject.SetActive(true);
            }
        }
    }
}
