using Assets.Script.DataType;
using Assets.Script.Packets;
using System;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// The global game data of the signed-in user's world.
    /// </summary>
    public static class GameDataManager
    {
        /// <summary>
        /// A struct: reading it gives a copy.
        /// </summary>
        public static GameDataRecord Record { get; set; }

        /// <summary>
        /// All notices as one text, null when there are none, so it compares with the notice the
        /// device last stored.
        /// </summary>
        public static string Notice
        {
            get
            {
                string[] notices = Record.Notices;
                if (notices == null || notices.Length == 0)
                    return null;
                return string.Join(Environment.NewLine, notices);
            }
        }

        public static ItemPartData GetItemPartByKey(string key)
        {
            return Record.ItemPartData.FirstOrDefault(t => t.Key == key);
        }
    }
}
