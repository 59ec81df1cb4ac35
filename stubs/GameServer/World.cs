// Stand-in for the game's server: one in-memory world seeded from World.xml; each request gets its reply with its plain effect.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Assets.Script.DataType;
using Assets.Script.Packets;

namespace GameServer
{
    /// <summary>
    /// The world: game data, goods, users with their characters, and the template of a new
    /// character. Handlers are found by name: On + the request's name.
    /// </summary>
    public partial class World
    {
        public GameDataRecord GameData;
        public GoodsDataRecord[] Goods;
        public List<GuildDataRecord> Guilds = new List<GuildDataRecord>();
        public List<MessageDataRecord> Messages = new List<MessageDataRecord>();
        public Hero NewCharacter;
        public long NextId = 1000;
        public List<Account> Users = new List<Account>();

        // The signed-in user and the character it plays, for the request being handled.
        Account _user;
        Hero _me;

        public static World Load(string path)
        {
            using (var reader = File.OpenRead(path))
                return (World)new XmlSerializer(typeof(World)).Deserialize(reader);
        }

        public Packet[] Handle(string token, Packet[] requests)
        {
            _user = Users.FirstOrDefault(t => token != null && t.Token == token);
            _me = _user?.Playing;
            return requests.Select(Handle).ToArray();
        }

        ReplyPacket Handle(Packet request)
        {
            var handler = GetType().GetMethod("On" + request.Name, BindingFlags.Instance | BindingFlags.NonPublic);
            ReplyPacket reply = null;
            try
            {
                reply = (ReplyPacket)handler?.Invoke(this, new object[] { request });
            }
            catch (TargetInvocationException e)
            {
                // Such as a request from nobody signed in.
                Console.Error.WriteLine(e.InnerException);
            }
            // An unknown or refused request gets its reply with a failure code.
            if (reply == null)
            {
                reply = (ReplyPacket)Activator.CreateInstance(typeof(Packet).Assembly.GetType(request.GetType().FullName + "Reply"));
                reply.Result = "1";
            }
            reply.Result = reply.Result ?? "0";
            return reply;
        }

        ReplyPacket OnLogin(Login p)
        {
            // A guest with no token yet is the world's guest; any other new token is a new user.
            _user = string.IsNullOrEmpty(p.Token)
                ? Users.First(t => t.Platform == PlatformType.Guest)
                : Users.FirstOrDefault(t => t.Token == p.Token && t.Platform == p.Platform);
            if (_user == null)
            {
                _user = new Account { Platform = p.Platform, Token = p.Token, Record = new UserDataRecord { BoughtOnceGoods = new string[0], MaxCharacterSlot = 3, SessionId = "u" + NextId++ } };
                Users.Add(_user);
            }
            return new LoginReply { BaseTime = DateTime.UtcNow, Platform = _user.Platform, Token = _user.Token };
        }

        ReplyPacket OnMyUserData(MyUserData p)
        {
            return new MyUserDataReply
            {
                CharacterDataRecords = _user.Heroes.Select(t => t.Record).ToArray(),
                GameDataRecord = GameData,
                GoodsDataRecords = Goods,
                UserDataRecord = _user.Record
            };
        }

        ReplyPacket OnCharacterChoice(CharacterChoice p)
        {
            if (p.CharacterInstanceId == 0)
            {
                if (string.IsNullOrWhiteSpace(p.CharacterName) || _user.Heroes.Count >= _user.Record.MaxCharacterSlot)
                    return null;

                var hero = Copy(NewCharacter);
                hero.Record.InstanceId = NextId++;
                hero.Record.Name = p.CharacterName;
                hero.Record.NameWithTag = $"{p.CharacterName}#{hero.Record.InstanceId}";
                hero.Record.Tag = hero.Record.InstanceId.ToString();
                _user.Heroes.Add(hero);
                p.CharacterInstanceId = hero.Record.InstanceId;
            }
            _me = _user.Playing = _user.Heroes.FirstOrDefault(t => t.Record.InstanceId == p.CharacterInstanceId);
            if (_me == null)
                return null;

            _me.Record.Online = true;
            _me.PlayingSince = DateTime.UtcNow;
            return new CharacterChoiceReply { CharacterDataRecord = _me.Record };
        }

        ReplyPacket OnCharacterDelete(CharacterDelete p)
        {
            var hero = _user.Heroes.FirstOrDefault(t => t.Record.InstanceId == p.CharacterInstanceId);
            if (hero == null)
                return null;

            _user.Heroes.Remove(hero);
            hero.Record.Deleted = true;
            return new CharacterDeleteReply { CharacterDataRecord = hero.Record };
        }

        ReplyPacket OnMyGameData(MyGameData p)
        {
            PlaceQuests();
            return new MyGameDataReply
            {
                CharacterDataRecord = _me.Record,
                DefenseQuestDataRecords = _me.DefenseQuests.ToArray(),
                DeliveryQuestDataRecords = _me.DeliveryQuests.ToArray(),
                GuildDataRecords = Guilds.Where(t => t.InstanceId == _me.Record.GuildInstanceId).ToArray(),
                GuildRequestDataRecords = Requests(_me),
                ItemDataRecords = _me.Items.ToArray(),
                ItemPriceDataRecords = _me.ItemPrices.ToArray(),
                RecipeDataRecords = _me.Recipes.ToArray(),
                RecipeLevelDataRecords = _me.RecipeLevels.ToArray(),
                RepairDataRecords = _me.Repairs.ToArray(),
                ResearchDataRecord = _me.Research,
                ServantDataRecords = _me.Servants.ToArray(),
                StageDataRecord = _me.Stage,
                TimeMachineDataRecord = _me.TimeMachine
            };
        }

        ReplyPacket OnPing(Ping p)
        {
            return new PingReply();
        }

        ReplyPacket OnChat(Chat p)
        {
            // An empty message only asks for the messages this character has not seen yet.
            if (!string.IsNullOrEmpty(p.Message))
                Messages.Add(new MessageDataRecord { Message = p.Message, TalkerGuildName = Guilds.FirstOrDefault(t => t.InstanceId == _me.Record.GuildInstanceId).GuildName, TalkerName = $"<{_me.Record.Name}>", Time = DateTime.UtcNow });
            var news = Messages.Skip(_me.MessagesSeen).ToArray();
            _me.MessagesSeen = Messages.Count;
            return new ChatReply { CharacterDataRecord = _me.Record, MessageDataRecords = news };
        }

        ReplyPacket OnCharacterBehaviorSyncer(CharacterBehaviorSyncer p)
        {
            return new CharacterBehaviorSyncerReply { CharacterDataRecord = _me.Record };
        }

        ReplyPacket OnPlayEnd(PlayEnd p)
        {
            _me.Record.Online = false;
            _me.Record.PlayTimeSeconds += (long)(DateTime.UtcNow - _me.PlayingSince).TotalSeconds;
            _user.Playing = null;
            return new PlayEndReply { CharacterDataRecord = _me.Record };
        }

        /// <summary>
        /// A struct record changed where it stands in its list.
        /// </summary>
        public delegate void Change<T>(ref T value);

        static bool Edit<T>(List<T> list, Predicate<T> match, Change<T> change)
        {
            var index = list.FindIndex(match);
            if (index < 0)
                return false;
            var value = list[index];
            change(ref value);
            list[index] = value;
            return true;
        }

        bool Has(ItemRoleType role, long quantity) => _me.Items.Where(t => t.Roles.Contains(role)).Sum(t => t.Quantity) >= quantity;

        /// <summary>
        /// Takes the quantity from the stacks of the role, in order; false, and nothing taken, when short.
        /// </summary>
        bool Pay(ItemRoleType role, long quantity) => Spend(t => t.Roles.Contains(role), quantity);

        /// <summary>
        /// Takes the quantity from the matching stacks, in order; false, and nothing taken, when short.
        /// </summary>
        bool Spend(Func<ItemDataRecord, bool> match, long quantity)
        {
            if (_me.Items.Where(match).Sum(t => t.Quantity) < quantity)
                return false;
            for (var i = 0; i < _me.Items.Count && quantity > 0; i++)
            {
                var item = _me.Items[i];
                if (!match(item))
                    continue;
                var taken = Math.Min(quantity, item.Quantity);
                item.Quantity -= taken;
                quantity -= taken;
                _me.Items[i] = item;
            }
            return true;
        }

        /// <summary>
        /// Adds to the stack of that key and level; a new level starts from the key's other stack.
        /// </summary>
        void Give(string key, int level, long quantity)
        {
            if (Edit(_me.Items, t => t.Key == key && t.Level == level, (ref ItemDataRecord t) => t.Quantity += quantity))
                return;
            var item = _me.Items.First(t => t.Key == key);
            item.Level = level;
            item.Quantity = quantity;
            _me.Items.Add(item);
        }

        static T Copy<T>(T value)
        {
            var serializer = new XmlSerializer(typeof(T));
            var writer = new StringWriter();
            serializer.Serialize(writer, value);
            return (T)serializer.Deserialize(new StringReader(writer.ToString()));
        }
    }

    public class Account
    {
        public List<Hero> Heroes = new List<Hero>();
        public PlatformType Platform;
        [XmlIgnore]
        public Hero Playing;
        public UserDataRecord Record;
        public string Token;
    }

    /// <summary>
    /// A character and everything it owns.
    /// </summary>
    public class Hero
    {
        public List<DefenseQuestDataRecord> DefenseQuests = new List<DefenseQuestDataRecord>();
        public List<DeliveryQuestDataRecord> DeliveryQuests = new List<DeliveryQuestDataRecord>();
        public List<GuildRequestDataRecord> GuildRequests = new List<GuildRequestDataRecord>();
        public List<ItemPriceDataRecord> ItemPrices = new List<ItemPriceDataRecord>();
        public List<ItemDataRecord> Items = new List<ItemDataRecord>();
        [XmlIgnore]
        public int MessagesSeen;
        [XmlIgnore]
        public DateTime PlayingSince;
        public CharacterDataRecord Record;
        public List<RecipeLevelDataRecord> RecipeLevels = new List<RecipeLevelDataRecord>();
        public List<RecipeDataRecord> Recipes = new List<RecipeDataRecord>();
        public List<RepairDataRecord> Repairs = new List<RepairDataRecord>();
        public ResearchDataRecord Research;
        public List<ServantDataRecord> Servants = new List<ServantDataRecord>();
        public StageDataRecord Stage;
        public TimeMachineDataRecord TimeMachine;
    }
}
