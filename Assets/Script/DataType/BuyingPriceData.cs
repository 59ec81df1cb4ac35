namespace Assets.Script.DataType
{
    /// <summary>
    /// One material of a recipe: which role of item and how many.
    /// </summary>
    public struct BuyingPriceData
    {
        public ItemRoleType ItemRole { get; set; }
        public long Quantity { get; set; }
    }

    /// <summary>
    /// A part that delivery quests ask for and repairs name by key.
    /// </summary>
    public struct ItemPartData
    {
        public string DisplayName { get; set; }
        public string Key { get; set; }
        public ItemPartType Part { get; set; }
    }
}
