using Assets.Script.Packets;
using System;
using System.Collections.Generic;

namespace Assets.Script.Client
{
    /// <summary>
    /// Registry of all recipes that forwards each recipe's change and active-view events together
    /// with whether its owner is the local player.
    /// </summary>
    public static class RecipeManager
    {
        static List<Recipe> _values = new List<Recipe>();

        /// <summary>
        /// Raised when a recipe's Active or CurrentLevel changes.
        /// </summary>
        public static event Action<Recipe, bool> OnActiveRecipeChanged;

        public static event Action<Recipe, bool> OnRecordChanged;

        public static IEnumerable<Recipe> All => _values;

        public static Recipe AddNew(Character owner, RecipeDataRecord record)
        {
            Recipe instance = new Recipe(owner, record);
            instance.OnActiveRecipeChanged += Recipe_OnActiveRecipeChanged;
            instance.OnRecordChanged += Recipe_OnRecordChanged;
            _values.Add(instance);
            // Raised once on add so listeners see the initial state.
            Recipe_OnRecordChanged(instance);
            return instance;
        }

        public static void Clear()
        {
            _values.Clear();
        }

        static void Recipe_OnActiveRecipeChanged(Recipe value)
        {
            OnActiveRecipeChanged?.Invoke(value, value.Owner.Mine);
        }

        static void Recipe_OnRecordChanged(Recipe value)
        {
            OnRecordChanged?.Invoke(value, value.Owner.Mine);
        }
    }
}
