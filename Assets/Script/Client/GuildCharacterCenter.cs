using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// Per-guild view over CharacterManager: the cached characters whose record names the guild.
    /// </summary>
    public class GuildCharacterCenter
    {
        Guild _guild;

        public GuildCharacterCenter(Guild guild)
        {
            _guild = guild;
        }

        public IEnumerable<Character> All => CharacterManager.FindAllByGuildIid(_guild.Record.InstanceId);

        public IEnumerable<Character> AllExceptMe => All.Where(t => !t.Mine);
    }
}
