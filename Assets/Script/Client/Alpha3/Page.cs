/*
 * Highlights the icon of the current page. Start subscribes to OnPageChanged on the sliders
 * returned by ObjectExtends.Gets, and the handler dims every icon to alpha 0.3, then raises the
 * current page's icon to 1.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Client.Alpha3
{
    public class Page : MonoBehaviour
    {
        public Image[] _pageIconImages;

        private void Slider_OnPageChanged(Slider slider, int pageNumber)
        {
            foreach (var item in _pageIconImages)
            {
                var colorTemp = item.color;
                colorTemp.a = 0.3f;
                item.color = colorTemp;
            }

            // Page numbers are 1-based, so page 2 lights the second icon; a page past the icon
            // count leaves all icons dimmed.
            if (pageNumber <= _pageIconImages.Length)
            {
                var colorTemp = _pageIconImages[pageNumber - 1].color;
                colorTemp.a = 1f;
                _pageIconImages[pageNumber - 1].color = colorTemp;
            }
        }

        // Use this for initialization
        private void Start()
        {
            var sliders = ObjectExtends.Gets<Slider>(true).ToArray();
            foreach (var slider in sliders)
            {
                slider.OnPageChanged += Slider_OnPageChanged;
            }
        }
    }
}
