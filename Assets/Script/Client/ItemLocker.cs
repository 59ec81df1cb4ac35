namespace Assets.Script.Client
{
    /// <summary>
    /// A quantity held back for one owner object (the character while a job runs, or a slot
    /// reservation).
    /// </summary>
    public class ItemLocker
    {
        object _owner;
        long _quantity;

        public ItemLocker(object owner, long quantity)
        {
            _owner = owner;
            _quantity = quantity;
        }

        public object Owner => _owner;

        public long Quantity => _quantity;
    }
}
