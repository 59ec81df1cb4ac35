using Assets.Script.Packets;

namespace Assets.Script.Client
{
    /// <summary>
    /// What one recipe key gives at one level: durability and forging time.
    /// </summary>
    public class RecipeLevel
    {
        Character _owner;

        public RecipeLevel(Character owner, RecipeLevelDataRecord record)
        {
            _owner = owner;
            Record = record;
        }

        public Character Owner => _owner;

        public RecipeLevelDataRecord Record { get; set; }
    }
}
