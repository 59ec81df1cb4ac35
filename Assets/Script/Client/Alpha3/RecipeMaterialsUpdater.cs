/*
 * Shows the active recipe's material quantities in fixed slots. Each call hides every slot object,
 * then, for each material, shows the slot for its role and writes the quantity into the matching
 * Text. Only active-recipe listening is turned on.
 */
using UnityEngine;
using UnityEngine.UI;


using Assets.Script.DataType;

namespace Assets.Script.Client.Alpha3
{
    public class RecipeMaterialsUpdater : ListenerObject
    {
        /// <summary>
        /// Parallel to _texts by index. The slot order is Coal 0, Wood 1, Iron 2, Stone 3, Fiber 4,
        /// Leather 5, Sulfur 6, the same order ReorderMaterials in RecipeEntry produces, so both
        /// arrays need at least seven entries.
        /// </summary>
        public GameObject[] _materials;

        public Text[]       _texts;

        #region ## Unity event functions ##

        private void Awake()
        {
            ActiveRecipeListening = true;
        }

        protected override void OnUpdate()
        {
            // Hiding everything first keeps slots from a previous recipe from staying visible, and
            // leaves all slots hidden when no recipe is active.
            foreach (GameObject m in _materials)
            {
                m.SetActive(false);
            }

            Recipe recipe = CharacterManager.Me.RecipeCenter.Active;

            if (recipe == null)
            {
                return;
            }

            // Example: Wood 5 and Iron 2 show slots 1 and 2 with "5" and "2". If two materials
            // share a role, the later quantity overwrites the earlier one.
            foreach (BuyingPriceData material in recipe.Record.Materials)
            {
                // Roles without a case here are skipped, and no slot is shown for them.
                switch (material.ItemRole)
                {
                    case ItemRoleType.Wood:
                    {
                        _materials[1].SetActive(true);

                        _texts    [1].text = material.Quantity.ToString();
                    }
                        break;
                    case ItemRoleType.Fiber:
                    {
                        _materials[4].SetActive(true);

                        _texts    [4].text = material.Quantity.ToString();
                    }
                        break;
                    case ItemRoleType.Stone:
                    {
                        _materials[3].SetActive(true);

                        _texts    [3].text = material.Quantity.ToString();
                    }
                        break;
                    case ItemRoleType.Coal:
                    {
                        _materials[0].SetActive(true);

                        _texts    [0].text = material.Quantity.ToString();
                    }
                        break;
                    case ItemRoleType.Leather:
                    {
                        _materials[5].SetActive(true);

                        _texts    [5].text = material.Quantity.ToString();
                    }
                        break;
                    case ItemRoleType.Sulfur:
                    {
                        _materials[6].SetActive(true);

                        _texts    [6].text = material.Quantity.ToString();
                    }
                        break;
                    case ItemRoleType.Iron:
                    {
                        _materials[2].SetActive(true);

                        _texts    [2].text = material.Quantity.ToString();
                    }
                        break;
                }
            }

        }

        #endregion

    }
}
