// Stand-in for the Unity engine: UnityEngine.UI components, UnityEngine.Events, UnityEngine.EventSystems and the text layout types.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// Supplies UI components that only hold their values, events that call their listeners over a
    /// copy of the list, and a text generator that splits text into fixed-width lines.
    /// </summary>
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray())
                listener();
        }
    }

    public abstract class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in _listeners.ToArray())
                listener(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerDrag { get; set; }

        public GameObject pointerEnter { get; set; }

        public Vector2 delta { get; set; }

        public bool dragging { get; set; }
    }
}

namespace UnityEngine.UI
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [NonSerialized] TextGenerator _layoutGenerator;

        public string text { get; set; } = "";

        public int fontSize { get; set; } = 14;

        public TextGenerator cachedTextGeneratorForLayout => _layoutGenerator ?? (_layoutGenerator = new TextGenerator());

        public TextGenerationSettings GetGenerationSettings(Vector2 extents) =>
            new TextGenerationSettings { _extents = extents, _fontSize = fontSize };
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced
        }

        float _fillAmount = 1f;

        public Sprite overrideSprite { get; set; }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        public Type type { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        readonly ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => _onClick;
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        bool _isOn;

        /// <summary>
        /// A new value fires onValueChanged.
        /// </summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                    return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }

        /// <summary>
        /// The value is only stored, and content is not moved as Unity's ScrollRect moves it.
        /// </summary>
        public float verticalNormalizedPosition { get; set; }
    }
}

namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        internal Vector2 _extents;
        internal int _fontSize;
    }

    public struct UILineInfo
    {
        public int startCharIdx;
    }

    /// <summary>
    /// No fonts: a line holds max(1, width / (fontSize / 2)) characters.
    /// </summary>
    public class TextGenerator
    {
        readonly List<UILineInfo> _lines = new List<UILineInfo>();

        public IList<UILineInfo> lines => _lines.ToArray();

        public bool Populate(string str, TextGenerationSettings settings)
        {
            _lines.Clear();
            var perLine = Math.Max(1, (int)(settings._extents.x / (settings._fontSize * 0.5f)));
            var length = str == null ? 0 : str.Length;
            // Lines break every perLine characters, ignoring word boundaries, unlike Unity's
            // wrapping; for example, width 70 at fontSize 14 gives 10, so 25 characters start
            // lines at 0, 10 and 20, and an empty or null string still gets one line at 0.
            for (var start = 0; start == 0 || start < length; start += perLine)
                _lines.Add(new UILineInfo { startCharIdx = start });
            return true;
        }
    }
}
