using Assets.Script.DataType;
using Assets.Script.Packets;
using System;

namespace Assets.Script.Client
{
    /// <summary>
    /// A guild request involving one of the player's characters: invitations and sign-ups
    /// received, the player's own pending ones, and cancellations.
    /// </summary>
    public class GuildRequest
    {
        Character _owner;
        GuildRequestDataRecord _record;

        public GuildRequest(Character owner, GuildRequestDataRecord record)
        {
            _owner = owner;
            _record = record;
        }

        public event Action<GuildRequest> OnRecordChanged;

        /// <summary>
        /// Client-side only: the player has seen or answered it.
        /// </summary>
        public bool Checked { get; set; }

        /// <summary>
        /// Needs the player's attention: received invitations and sign-ups, and cancellations. The
        /// player's own pending requests (Invite, SignUpWait) do not.
        /// </summary>
        public bool CheckType => _record.Request != GuildRequestType.Invite && _record.Request != GuildRequestType.SignUpWait;

        /// <summary>
        /// Localized; the text of "$c_guildrequest" + the request kind in lower case, with {0} the
        /// target character and {1} the target guild.
        /// </summary>
        public string Message => string.Format(LocaleStringManager.Table["$c_guildrequest" + _record.Request.ToString().ToLower()],
            _record.TargetCharacterDataRecord.NameWithTag, _record.TargetGuildDataRecord.GuildName);

        public Character Owner => _owner;

        public GuildRequestDataRecord Record
        {
            get
            {
                return _record;
            }
            set
            {
                bool changed = value != _record;
                _record = value;
                if (changed)
                    OnRecordChanged?.Invoke(this);
            }
        }
    }
}
