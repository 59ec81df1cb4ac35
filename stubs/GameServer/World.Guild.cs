// Stand-in for the game's server: the guild requests (search, registration, sign-up, invitation, members, supplies).
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.DataType;
using Assets.Script.Packets;

namespace GameServer
{
    public partial class World
    {
        const int PageSize = 10;
        const int NewGuildMaxMemberCount = 20;
        const int NewGuildSignUpCostAsGold = 100;
        const int SuppliesAsGold = 100;

        IEnumerable<Hero> Heroes => Users.SelectMany(t => t.Heroes);

        Hero FindHero(long instanceId) => Heroes.FirstOrDefault(t => t.Record.InstanceId == instanceId);

        GuildDataRecord? FindGuild(long instanceId) =>
            Guilds.Where(t => t.InstanceId == instanceId).Cast<GuildDataRecord?>().FirstOrDefault();

        GuildDataRecord? MyGuild => FindGuild(_me.Record.GuildInstanceId);

        bool Master => MyGuild?.MasterCharacterInstanceId == _me.Record.InstanceId;

        CharacterDataRecord[] Members(long guildId) =>
            Heroes.Where(t => t.Record.GuildInstanceId == guildId).Select(t => t.Record).ToArray();

        /// <summary>
        /// Joining makes the supplies due at once; leaving stops them. Both guilds' counts follow.
        /// </summary>
        void SetGuild(Hero hero, long guildId)
        {
            var old = hero.Record.GuildInstanceId;
            hero.Record.GuildInstanceId = guildId;
            hero.Record.NextGuildSuppliesTime = guildId != 0 ? DateTime.UtcNow : DateTime.MaxValue;
            foreach (var id in new[] { old, guildId })
                Edit(Guilds, t => t.InstanceId == id, (ref GuildDataRecord t) => t.MemberCount = Members(id).Length);
        }

        /// <summary>
        /// Requests hold their targets' ids only; Requests fills in the records when sent.
        /// </summary>
        void AddRequest(Hero hero, GuildRequestType type, long characterId, long guildId)
        {
            hero.GuildRequests.Add(new GuildRequestDataRecord
            {
                InstanceId = NextId++,
                Request = type,
                TargetCharacterDataRecord = new CharacterDataRecord { InstanceId = characterId },
                TargetGuildDataRecord = new GuildDataRecord { InstanceId = guildId }
            });
        }

        /// <summary>
        /// Marks the hero's requests of that type about the guild (and the character, unless 0)
        /// deleted; they leave with the hero's next reply, so its client drops them too.
        /// </summary>
        static bool Drop(Hero hero, GuildRequestType type, long characterId, long guildId)
        {
            var found = false;
            for (var i = 0; i < hero.GuildRequests.Count; i++)
            {
                var request = hero.GuildRequests[i];
                if (request.Deleted || request.Request != type || request.TargetGuildDataRecord.InstanceId != guildId ||
                    characterId != 0 && request.TargetCharacterDataRecord.InstanceId != characterId)
                    continue;
                request.Deleted = true;
                hero.GuildRequests[i] = request;
                found = true;
            }
            return found;
        }

        GuildRequestDataRecord[] Requests(Hero hero)
        {
            var records = hero.GuildRequests.Select(t =>
            {
                t.TargetCharacterDataRecord = FindHero(t.TargetCharacterDataRecord.InstanceId)?.Record ?? t.TargetCharacterDataRecord;
                t.TargetGuildDataRecord = FindGuild(t.TargetGuildDataRecord.InstanceId) ?? t.TargetGuildDataRecord;
                return t;
            }).ToArray();
            hero.GuildRequests.RemoveAll(t => t.Deleted);
            return records;
        }

        ReplyPacket OnGuildSearch(GuildSearch p)
        {
            return new GuildSearchReply
            {
                CharacterDataRecord = _me.Record,
                GuildDataRecords = Guilds.Where(t => t.GuildName.Contains(p.GuildName ?? "", StringComparison.OrdinalIgnoreCase))
                    .Skip(p.Position).Take(PageSize).ToArray()
            };
        }

        ReplyPacket OnCharacterSearch(CharacterSearch p)
        {
            return new CharacterSearchReply
            {
                CharacterDataRecords = Heroes.Where(t => t != _me && t.Record.Name.Contains(p.CharacterName ?? "", StringComparison.OrdinalIgnoreCase))
                    .Skip(p.Position).Take(PageSize).Select(t => t.Record).ToArray()
            };
        }

        ReplyPacket OnGuildRegistration(GuildRegistration p)
        {
            if (string.IsNullOrWhiteSpace(p.GuildName) || _me.Record.GuildInstanceId != 0 ||
                !Pay(ItemRoleType.Gold, _me.Record.GuildRegistrationCostAsGold))
                return null;
            var guild = new GuildDataRecord
            {
                GuildName = p.GuildName,
                InstanceId = NextId++,
                MasterCharacterInstanceId = _me.Record.InstanceId,
                MasterName = _me.Record.Name,
                MaxMemberCount = NewGuildMaxMemberCount,
                SignUpCostAsGold = NewGuildSignUpCostAsGold
            };
            Guilds.Add(guild);
            SetGuild(_me, guild.InstanceId);
            return new GuildRegistrationReply
            {
                CharacterDataRecord = _me.Record,
                GuildDataRecords = new[] { MyGuild.Value },
                GuildRequestDataRecords = Requests(_me),
                ItemDataRecords = _me.Items.ToArray()
            };
        }

        /// <summary>
        /// The fee is paid on asking; a guild with automatic acceptance takes the character at once,
        /// any other leaves the asking to its master.
        /// </summary>
        ReplyPacket OnGuildMemberSignUp(GuildMemberSignUp p)
        {
            var guild = FindGuild(p.GuildInstanceId);
            if (guild == null || _me.Record.GuildInstanceId != 0 || guild.Value.MemberCount >= guild.Value.MaxMemberCount ||
                !Pay(ItemRoleType.Gold, guild.Value.SignUpCostAsGold))
                return null;
            if (guild.Value.AutomaticAcceptance)
            {
                SetGuild(_me, p.GuildInstanceId);
            }
            else
            {
                AddRequest(_me, GuildRequestType.SignUpWait, 0, p.GuildInstanceId);
                AddRequest(FindHero(guild.Value.MasterCharacterInstanceId), GuildRequestType.SignUp, _me.Record.InstanceId, p.GuildInstanceId);
            }
            return new GuildMemberSignUpReply
            {
                CharacterDataRecord = _me.Record,
                GuildDataRecords = new[] { FindGuild(p.GuildInstanceId).Value },
                GuildRequestDataRecords = Requests(_me),
                ItemDataRecords = _me.Items.ToArray()
            };
        }

        /// <summary>
        /// The fee comes back; the master is told.
        /// </summary>
        ReplyPacket OnGuildMemberSignUpCancel(GuildMemberSignUpCancel p)
        {
            var guild = FindGuild(p.GuildInstanceId);
            if (guild == null || !Drop(_me, GuildRequestType.SignUpWait, 0, p.GuildInstanceId))
                return null;
            Give("gold", 1, guild.Value.SignUpCostAsGold);
            var master = FindHero(guild.Value.MasterCharacterInstanceId);
            Drop(master, GuildRequestType.SignUp, _me.Record.InstanceId, p.GuildInstanceId);
            AddRequest(master, GuildRequestType.SignUpCancel, _me.Record.InstanceId, p.GuildInstanceId);
            return new GuildMemberSignUpCancelReply
            {
                CharacterDataRecord = _me.Record,
                GuildRequestDataRecords = Requests(_me),
                ItemDataRecords = _me.Items.ToArray()
            };
        }

        ReplyPacket OnGuildMemberConfirm(GuildMemberConfirm p)
        {
            var hero = FindHero(p.CharacterInstanceId);
            if (!Master || hero == null || !Drop(_me, GuildRequestType.SignUp, p.CharacterInstanceId, _me.Record.GuildInstanceId))
                return null;
            Drop(hero, GuildRequestType.SignUpWait, 0, _me.Record.GuildInstanceId);
            if (p.Approval && hero.Record.GuildInstanceId == 0 && MyGuild.Value.MemberCount < MyGuild.Value.MaxMemberCount)
                SetGuild(hero, _me.Record.GuildInstanceId);
            return new GuildMemberConfirmReply
            {
                CharacterDataRecord = _me.Record,
                CharacterDataRecords = new[] { hero.Record },
                GuildRequestDataRecords = Requests(_me),
                ItemDataRecords = _me.Items.ToArray()
            };
        }

        ReplyPacket OnGuildMemberInvitation(GuildMemberInvitation p)
        {
            var hero = FindHero(p.CharacterInstanceId);
            if (!Master || hero == null || hero.Record.GuildInstanceId != 0)
                return null;
            AddRequest(_me, GuildRequestType.Invite, hero.Record.InstanceId, _me.Record.GuildInstanceId);
            AddRequest(hero, GuildRequestType.Invitation, 0, _me.Record.GuildInstanceId);
            return new GuildMemberInvitationReply { CharacterInstanceId = _me.Record.InstanceId, GuildRequestDataRecords = Requests(_me) };
        }

        ReplyPacket OnGuildMemberInvitationCancel(GuildMemberInvitationCancel p)
        {
            var hero = FindHero(p.CharacterInstanceId);
            if (hero == null || !Drop(_me, GuildRequestType.Invite, p.CharacterInstanceId, _me.Record.GuildInstanceId))
                return null;
            Drop(hero, GuildRequestType.Invitation, 0, _me.Record.GuildInstanceId);
            AddRequest(hero, GuildRequestType.InvitationCancel, 0, _me.Record.GuildInstanceId);
            return new GuildMemberInvitationCancelReply { CharacterInstanceId = _me.Record.InstanceId, GuildRequestDataRecords = Requests(_me) };
        }

        ReplyPacket OnGuildMemberInvitationAcceptance(GuildMemberInvitationAcceptance p)
        {
            var guild = FindGuild(p.GuildInstanceId);
            if (guild == null || !Drop(_me, GuildRequestType.Invitation, 0, p.GuildInstanceId))
                return null;
            Drop(FindHero(guild.Value.MasterCharacterInstanceId), GuildRequestType.Invite, _me.Record.InstanceId, p.GuildInstanceId);
            if (p.Approval && _me.Record.GuildInstanceId == 0 && guild.Value.MemberCount < guild.Value.MaxMemberCount)
                SetGuild(_me, p.GuildInstanceId);
            return new GuildMemberInvitationAcceptanceReply
            {
                CharacterDataRecord = _me.Record,
                GuildRequestDataRecords = Requests(_me),
                ItemDataRecords = _me.Items.ToArray()
            };
        }

        /// <summary>
        /// The master pays the cost shown on the member's row.
        /// </summary>
        ReplyPacket OnGuildMemberEviction(GuildMemberEviction p)
        {
            var hero = FindHero(p.CharacterInstanceId);
            if (!Master || hero == null || hero == _me || hero.Record.GuildInstanceId != _me.Record.GuildInstanceId ||
                !Pay(ItemRoleType.Gold, hero.Record.GuildMemberEvictCostAsGold))
                return null;
            SetGuild(hero, 0);
            return new GuildMemberEvictionReply
            {
                CharacterDataRecords = new[] { hero.Record },
                CharacterInstanceId = _me.Record.InstanceId,
                ItemDataRecords = _me.Items.ToArray()
            };
        }

        /// <summary>
        /// A master dismisses the guild instead.
        /// </summary>
        ReplyPacket OnGuildMemberLeave(GuildMemberLeave p)
        {
            if (MyGuild == null || Master)
                return null;
            SetGuild(_me, 0);
            return new GuildMemberLeaveReply { CharacterDataRecord = _me.Record };
        }

        /// <summary>
        /// Every member leaves and every request about the guild goes with it.
        /// </summary>
        ReplyPacket OnGuildDismiss(GuildDismiss p)
        {
            if (!Master)
                return null;
            var guild = MyGuild.Value;
            var members = Heroes.Where(t => t.Record.GuildInstanceId == guild.InstanceId).ToArray();
            foreach (var hero in members)
                SetGuild(hero, 0);
            foreach (var hero in Heroes)
                foreach (var type in Enum.GetValues<GuildRequestType>())
                    Drop(hero, type, 0, guild.InstanceId);
            Guilds.RemoveAll(t => t.InstanceId == guild.InstanceId);
            guild.MemberCount = 0;
            return new GuildDismissReply
            {
                CharacterDataRecords = members.Select(t => t.Record).ToArray(),
                GuildDataRecords = new[] { guild },
                GuildRequestDataRecords = Requests(_me)
            };
        }

        ReplyPacket OnGuildSettings(GuildSettings p)
        {
            if (!Master)
                return null;
            Edit(Guilds, t => t.InstanceId == _me.Record.GuildInstanceId, (ref GuildDataRecord t) => t.AutomaticAcceptance = p.AutomaticAcceptance);
            return new GuildSettingsReply { GuildDataRecord = MyGuild.Value };
        }

        /// <summary>
        /// Gold, once per interval.
        /// </summary>
        ReplyPacket OnGuildSupplies(GuildSupplies p)
        {
            if (MyGuild == null || DateTime.UtcNow < _me.Record.NextGuildSuppliesTime)
                return null;
            _me.Record.NextGuildSuppliesTime = DateTime.UtcNow.AddMinutes(_me.Record.NextGuildSuppliesIntervalMinutes);
            Give("gold", 1, SuppliesAsGold);
            return new GuildSuppliesReply
            {
                CharacterInstanceId = _me.Record.InstanceId,
                ItemDataRecords = _me.Items.ToArray(),
                Results = new[] { $"Guild supplies: Gold x{SuppliesAsGold}" },
                StageDataRecord = _me.Stage
            };
        }

        // Without a guild these are refused: an empty guild record would become a guild of id 0.
        ReplyPacket OnGuildInfoUpdater(GuildInfoUpdater p)
        {
            if (MyGuild == null)
                return null;
            return new GuildInfoUpdaterReply { CharacterDataRecord = _me.Record, GuildDataRecord = MyGuild.Value, GuildRequestDataRecords = Requests(_me) };
        }

        ReplyPacket OnGuildMemberListUpdater(GuildMemberListUpdater p)
        {
            if (MyGuild == null)
                return null;
            return new GuildMemberListUpdaterReply { CharacterDataRecords = Members(_me.Record.GuildInstanceId), GuildDataRecord = MyGuild.Value };
        }
    }
}
