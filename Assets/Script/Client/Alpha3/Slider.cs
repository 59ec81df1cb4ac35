/*
 * Swipes one page sideways. A drag moves this object by twice the pointer's horizontal delta and
 * places _nextTarget beside it on the side being uncovered. On release, enough total movement puts
 * _nextTarget at this object's starting position, raises OnPageChanged on the target's own Slider
 * with that slider's page number, and hides this page. A shorter swipe snaps back and hides the
 * target.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Script.Client.Alpha3
{
    public class Slider : MonoBehaviour
    {
        public GameObject _nextTarget;
        private Vector3 _originalPosition;
        public int _pageNumber;
        public GameObject _previousTarget;
        private float _sumOfX;

        public void OnDragBegin(BaseEventData eventData)
        {
            _originalPosition = transform.position;
            _sumOfX = 0.0F;
        }

        public void OnDrag(BaseEventData eventData)
        {
            var data = eventData as PointerEventData;

            var x = data.delta.x*2.0F;
            transform.Translate(x, 0.0F, 0.0F);
            _sumOfX += x;

            // The side is chosen from this frame's delta only. Moving right places the target 0.6
            // widths to the left, and moving left places it 0.6 widths to the right.
            if (x > 0.0F)
            {
                _nextTarget.transform.position = transform.position +
                                                 Vector3.left*GetComponent<RectTransform>().rect.width*0.6F;
                _nextTarget.SetActive(true);
            }
            else
            {
                _nextTarget.transform.position = transform.position +
                                                 Vector3.right*GetComponent<RectTransform>().rect.width*0.6F;
                _nextTarget.SetActive(true);
            }
        }

        public void OnDragEnd(BaseEventData eventData)
        {
            // The threshold is a quarter of the width. With a width of 400 it is 100, so a swipe
            // summing to -120 changes page and one summing to 80 snaps back.
            if (Mathf.Abs(_sumOfX) >= GetComponent<RectTransform>().rect.width*0.25F)
            {
                _nextTarget.transform.position = _originalPosition;
                var slider = _nextTarget.GetComponent<Slider>();
                var handler = slider.OnPageChanged;
                if (handler != null)
                {
                    handler(slider, slider._pageNumber);
                }
                gameObject.SetActive(false);
            }
            else
            {
                transform.position = _originalPosition;
                _nextTarget.SetActive(false);
            }
        }

        public event Action<Slider, int> OnPageChanged;
    }
}
