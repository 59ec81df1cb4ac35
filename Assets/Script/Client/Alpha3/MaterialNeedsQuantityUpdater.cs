/*
 * Shows how much of each material the active recipe needs, and whether its owner has enough. Each
 * material is paired by position with a quantity text and a background image. When ItemCenter.Has
 * reports enough, the text turns black and the image mostly opaque; otherwise the text is white
 * and the image faint.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Script.DataType;

namespace Assets.Script.Client.Alpha3
{
    public class MaterialNeedsQuantityUpdater : ListenerObject
    {
        public Image[] _backImages;
        public Text[] _quantityTexts;
        public GameObject _root;

        private void Awake()
        {
            ActiveRecipeListening = true;
            ItemListening = true;
            RecipeListening = true;
        }

        protected override void OnUpdate()
        {
            var recipe = CharacterManager.Me.RecipeCenter.Active;
            // With no active recipe nothing changes, so _root keeps its previous visibility.
            if (recipe == null)
                return;

            _root.SetActive(recipe.Active);
            if (recipe.Active)
            {
                // All slots are hidden first, so that slots left over from a recipe with more
                // materials do not stay visible.
                foreach (var item in _quantityTexts)
                    item.gameObject.SetActive(false);

                // Zip stops at the shorter sequence: with 3 materials and 4 texts the fourth text
                // stays hidden, and with 5 materials only the first 4 are shown.
                var materialTexts = recipe.Record.Materials.Zip(_quantityTexts, (m, t) => new { m, t });
                foreach (var value in materialTexts)
                {
                    if (recipe.Owner.ItemCenter.Has(value.m.ItemRole, value.m.Quantity))
                    {
                        value.t.color = Color.black;
                    }
                    else
                    {
                        value.t.color = Color.white;
                    }

                    value.t.text = value.m.Quantity.ToString("N0");
                    value.t.gameObject.SetActive(true);
                }

                foreach (var item in _backImages)
                    item.gameObject.SetActive(false);

                var materialImages = recipe.Record.Materials.Zip(_backImages, (m, i) => new { m, i });
                foreach (var value in materialImages)
                {
                    if (recipe.Owner.ItemCenter.Has(value.m.ItemRole, value.m.Quantity))
                    {
                        // Alpha 0.75 marks an owned material and 0.0625 a missing one.
                        value.i.color = new Color(1f, 1f, 1f, 3f / 4f);
                    }
                    else
                    {
                        value.i.color = new Color(1f, 1f, 1f, 1f / 16f);
                    }

                    value.i.gameObject.SetActive(true);
                }
            }
        }
    }
}
