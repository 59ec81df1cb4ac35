/*
 * Keeps a list box of management rows in step with two groups of characters: the guild's members
 * other than the player, and the characters in the player's guild requests. This happens only
 * while the player is the guild master. Each update removes rows whose character left that set,
 * adds one row per new character, and then resizes the view.
 */
namespace Assets.Script.Client.Alpha3 
{
    using DataType;
    using System.Linq;

    public class GuildMemberManagement : ListenerObject
    {
        public ListBox _listBox;

        void Awake()
        {
            CharacterListening = true;
            GuildListening = true;
            GuildRequestListening = true;
        }

        protected override void OnUpdate()
        {
            // For a player who is not the master, the list keeps whatever rows it already holds.
            if (false == CharacterManager.Me.GuildCenter.Master)
            {
                return;
            }

            var guild = CharacterManager.Me.GuildCenter.Active;
            var allMembers = guild.CharacterCenter.AllExceptMe.Concat(CharacterManager.Me.GuildRequestCenter.AllCharacters).ToArray();
            var allEntries = _listBox.GetAllEntries<GuildMemberManagementEntry>().ToArray();

            var removeEntries = allEntries
                .Where(t => false == allMembers.Contains(t.ActiveCharacter))
                .ToArray();

            foreach (var entry in removeEntries)
            {
                _listBox.Remove(entry.gameObject);
            }

            // This is checked against the snapshot taken before removals. Removed rows belong to
            // characters outside allMembers, so they never match here.
            var addElements = allMembers
                .Where(t => allEntries.All(tt => tt.ActiveCharacter != t))
                .ToArray();

            foreach(var row in addElements)
            {
                _listBox.Add<GuildMemberManagementEntry>(t =>
                {
                    t.ActiveCharacter = row;
                });
            }

            _listBox.SetViewHeight();
        }
    }
}
