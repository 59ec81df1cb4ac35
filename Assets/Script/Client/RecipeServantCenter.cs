using Assets.Script.DataType;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Client
{
    /// <summary>
    /// The servants hired for one recipe: the owner's servants whose object key is the recipe key.
    /// </summary>
    public class RecipeServantCenter
    {
        Recipe _recipe;

        public RecipeServantCenter(Recipe recipe)
        {
            _recipe = recipe;
        }

        IEnumerable<Servant> All => _recipe.Owner.ServantCenter.All.Where(t => t.Record.ObjectKey == _recipe.Record.Key);

        /// <summary>
        /// The servants that take stock out, selling or supplying it.
        /// </summary>
        public IEnumerable<Servant> AllDemands => All.Where(t => t.Record.Role == ServantRoleType.Collecting || t.Record.Role == ServantRoleType.Transferring);

        public IEnumerable<Servant> AllForgers => All.Where(t => t.Record.Role == ServantRoleType.Manufacturer);

        public Servant FindHiredBySlotNumber(int slotNumber)
        {
            return All.FirstOrDefault(t => t.Record.SlotNumber == slotNumber);
        }

        /// <summary>
        /// Slot 0 opens with learning, slots 1 to 7 with the extra slots; the slot before the
        /// first (-1) counts as open.
        /// </summary>
        public bool IsUnlock(int slotNumber)
        {
            switch (slotNumber)
            {
                case 0:
                    return _recipe.Record.Learned;
                case 1:
                    return _recipe.Record.ExtraServantSlot1;
                case 2:
                    return _recipe.Record.ExtraServantSlot2;
                case 3:
                    return _recipe.Record.ExtraServantSlot3;
                case 4:
                    return _recipe.Record.ExtraServantSlot4;
                case 5:
                    return _recipe.Record.ExtraServantSlot5;
                case 6:
                    return _recipe.Record.ExtraServantSlot6;
                case 7:
                    return _recipe.Record.ExtraServantSlot7;
                default:
                    return slotNumber < 0;
            }
        }
    }
}
