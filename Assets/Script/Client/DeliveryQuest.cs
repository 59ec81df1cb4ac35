using Assets.Script.Core;
using Assets.Script.DataType;
using Assets.Script.Packets;
using System;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// A delivery quest: bring ObjectQuantity items of the object key (an item part key) at
    /// ObjectLevel or higher before the open window ends. It is scheduled at its expiry, when it
    /// asks the server to expire it.
    /// </summary>
    public class DeliveryQuest : ScheduledTask
    {
        Character _owner;
        DeliveryQuestDataRecord _record;
        /// <summary>
        /// True while a done or expired request is out; ReceiveReply clears it.
        /// </summary>
        bool _waiting;

        public DeliveryQuest(Character owner, DeliveryQuestDataRecord record, IReporter reporter)
            : base(nameof(DeliveryQuest), reporter)
        {
            _owner = owner;
            _record = record;
        }

        public event Action<DeliveryQuest> OnRecordChanged;

        public void Fulfill()
        {
            if (_waiting)
                return;

            _owner.Command.AddDeliveryQuest(_record.InstanceId);
            _waiting = true;
        }

        public void ReceiveReply()
        {
            _waiting = false;
        }

        /// <summary>
        /// Runs after every upsert, the one that removed the quest included: a live quest is
        /// (re)scheduled at its expiry, a removed one taken off.
        /// </summary>
        public void Start()
        {
            if (_record.Deleted || _record.Step == QuestStepType.Reward)
            {
                ScheduledTaskManager.Remove(this);
                return;
            }

            Time = _record.ExpireTime;
            ScheduledTaskManager.Add(this);
        }

        /// <summary>
        /// Waits out a pending reply 0.3 s at a time, then asks once for the expiry.
        /// </summary>
        public override bool Tick()
        {
            if (_waiting)
            {
                Time = Time.AddSeconds(0.3);
                return false;
            }

            _owner.Command.AddExpiredDeliveryQuest(_record.InstanceId);
            _waiting = true;
            return true;
        }

        public long CurrentObjectQuantity => _owner.ItemCenter.GetTotalCount(_record.ObjectKey, _record.ObjectLevel);

        public bool Done => CurrentObjectQuantity >= _record.ObjectQuantity;

        /// <summary>
        /// The open window ends one cooldown before expiry.
        /// </summary>
        public bool Fulfillable => TimeHelper.Now < _record.ExpireTime.AddMilliseconds(-_record.CooldownMilliseconds);

        /// <summary>
        /// Localized: the item part's name, with the level in the "+N name" form from 2 up.
        /// </summary>
        public string ObjectDisplayName
        {
            get
            {
                string name = LocaleStringManager.Table[GameDataManager.GetItemPartByKey(_record.ObjectKey).DisplayName];
                return _record.ObjectLevel > 1 ? string.Format("+{0} {1}", _record.ObjectLevel, name) : name;
            }
        }

        /// <summary>
        /// The owner's recipe of the object; null when the owner has none.
        /// </summary>
        public Recipe ObjectRecipe => _owner.RecipeCenter.All.FirstOrDefault(t => t.Record.ResultItemKey == _record.ObjectKey);

        public Character Owner => _owner;

        public DeliveryQuestDataRecord Record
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
