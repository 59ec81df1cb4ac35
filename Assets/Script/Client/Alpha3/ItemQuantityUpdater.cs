/*
 * Shows the total quantity of all items of the configured role and animates each change. After the
 * first update, a change restarts an attached TextTweener and spawns a sliding icon of the first
 * matching item. The icon moves up for a gain and down for a loss. It is placed at the sliding
 * base when one is set, otherwise at this object's position under a Canvas found in the scene. The
 * first update only writes the number, so showing the initial total plays no animation.
 */
namespace Assets.Script.Client.Alpha3 
{
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Text))]
    public class ItemQuantityUpdater : ListenerObject
    {
        public GameObject _slidingBase;
        public DataType.ItemRoleType _itemRole = DataType.ItemRoleType.Sample;
        /// <summary>
        /// This flag forces the first update to write the text, even when the total equals the
        /// default zero.
        /// </summary>
        bool _first = true;
        long _previousQuantity;
        Text _text;

        void Awake()
        {
            ItemListening = true;
            _text = GetComponent<Text>();
        }

        protected override void OnUpdate()
        {
            var items = CharacterManager.Me.ItemCenter.FindAllByRole(_itemRole).ToArray();
            var totalQuantity = items.Sum(t => t.Quantity);

            if (totalQuantity != _previousQuantity || _first)
            {
                _text.text = totalQuantity.ToString("N0");

                if (!_first)
                {
                    var tweener = GetComponent<TextTweener>();

                    if (tweener != null)
                    {
                        // Turning the tweener off and then on makes its enable handling run again
                        // for the new value.
                        tweener.enabled = false;
                        tweener.enabled = true;
                    }

                    Transform slidingParent = null;
                    Vector3 slidingPosition = transform.position;

                    if (_slidingBase != null)
                    {
                        slidingParent = _slidingBase.transform;
                        slidingPosition = _slidingBase.transform.position;
                    }

                    if (slidingParent == null)
                    {
                        slidingParent = FindObjectOfType<Canvas>().transform;
                    }

                    // A gain, for example 10 to 15, slides the icon upward; a drop, for example 15
                    // to 10, slides it downward.
                    if (totalQuantity > _previousQuantity)
                    {
                        SlidingImage.CreateNew(slidingPosition, items.First().Record.IconImagePath, SlidingImage.Direction.Top, slidingParent);
                    }
                    else
                    {
                        SlidingImage.CreateNew(slidingPosition, items.First().Record.IconImagePath, SlidingImage.Direction.Bottom, slidingParent);
                    }
                }

                // The total is stored so the next update compares against it; an update with an
                // unchanged total does nothing.
                _previousQuantity = totalQuantity;
                _first = false;
            }
        }
    }
}
