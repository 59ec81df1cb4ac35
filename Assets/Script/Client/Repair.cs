using Assets.Script.Packets;
using System;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// A repair request: bring ObjectQuantity items of the object key (an item part key) at
    /// ObjectLevel or higher, get points, experience and an item back.
    /// </summary>
    public class Repair
    {
        Character _owner;
        RepairDataRecord _record;

        public Repair(Character owner, RepairDataRecord record)
        {
            _owner = owner;
            _record = record;
        }

        public event Action<Repair> OnRecordChanged;

        /// <summary>
        /// RepairEntry queues the done request itself, so nothing waits here for the reply.
        /// </summary>
        public void ReceiveReply()
        {
        }

        public long CurrentObjectQuantity => _owner.ItemCenter.GetTotalCount(_record.ObjectKey, _record.ObjectLevel);

        public bool Done => CurrentObjectQuantity >= _record.ObjectQuantity;

        /// <summary>
        /// The owner's stack of the item given back; null when the owner has none.
        /// </summary>
        public Item ItemBack => _owner.ItemCenter.FindByKeyOverLevel(_record.ItemBackKey, 0).FirstOrDefault();

        /// <summary>
        /// A locale key.
        /// </summary>
        public string ItemBackDisplayName => ItemBack?.Record.DisplayName ?? string.Empty;

        public string ObjectDisplayName => LocaleStringManager.Table[Title];

        public Character Owner => _owner;

        /// <summary>
        /// The owner's recipe of the object; null when the owner has none.
        /// </summary>
        public Recipe Recipe => _owner.RecipeCenter.All.FirstOrDefault(t => t.Record.ResultItemKey == _record.ObjectKey);

        public RepairDataRecord Record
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

        /// <summary>
        /// A locale key: the name of the object's item part.
        /// </summary>
        public string Title => GameDataManager.GetItemPartByKey(_record.ObjectKey).DisplayName;
    }
}
