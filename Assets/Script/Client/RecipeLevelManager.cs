/*
 * Keeps every RecipeLevel made through AddNew in one shared list that has no removal, and returns
 * a character's levels by filtering that list on the owner.
 */
using Assets.Script.Packets;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// Registry of the per-level recipe data of all characters.
    /// </summary>
    public static class RecipeLevelManager
    {
        static List<RecipeLevel> _values = new List<RecipeLevel>();

        public static RecipeLevel AddNew(Character owner, RecipeLevelDataRecord record)
        {
            RecipeLevel instance = new RecipeLevel(owner, record);
            _values.Add(instance);
            return instance;
        }

        public static IEnumerable<RecipeLevel> FindAllByCharacter(Character owner)
        {
            // The filter is lazy, so levels added after this call still appear when the result is
            // enumerated.
            return _values.Where(t => t.Owner == owner);
        }
    }
}
