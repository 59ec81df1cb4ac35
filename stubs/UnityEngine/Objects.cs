// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform, Canvas, Sprite.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps objects, their hierarchy and component lookups in memory, and hands destruction,
    /// instantiation, searching, activation, parenting, waking and the lists of roots and
    /// behaviours to EngineHost.
    /// </summary>
    public class Object
    {
        static int _lastInstanceId;
        readonly int _instanceId = ++_lastInstanceId;
        string _name;
        internal bool _destroyed;

        /// <summary>
        /// A component's name is its GameObject's name, as in Unity.
        /// </summary>
        public string name
        {
            get { return this is Component c ? c.gameObject.name : _name; }
            set
            {
                if (this is Component c)
                    c.gameObject.name = value;
                else
                    _name = value;
            }
        }

        public int GetInstanceID() => _instanceId;

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => _instanceId;

        /// <summary>
        /// A destroyed object compares equal to null, as in Unity.
        /// </summary>
        public static bool operator ==(Object x, Object y)
        {
            var xNull = (object)x == null || x._destroyed;
            var yNull = (object)y == null || y._destroyed;
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        /// <summary>
        /// Deferred to the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => EngineHost.DestroyLater(obj);

        /// <summary>
        /// Only a root's mark counts: a marked object parented under a scene object goes with it.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if ((object)go != null)
                go._dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => EngineHost.Instantiate(original);

        public static T FindObjectOfType<T>() where T : Object => EngineHost.FindAll<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.FindAll<T>().ToArray();
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject.transform;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => _gameObject.GetComponentsInChildren<T>(false).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>(false);
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                EngineHost.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Engine bookkeeping: Awake done, Start done, OnEnable sent without a later OnDisable.
        internal bool _awakened;
        internal bool _started;
        internal bool _on;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, 0f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            EngineHost.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke() => EngineHost.CancelInvoke(this, null);

        public void CancelInvoke(string methodName) => EngineHost.CancelInvoke(this, methodName);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal readonly RectTransform _transform;
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _dontDestroyOnLoad;

        /// <summary>
        /// Joins the active scene as a root, or is an asset while a prefab builder runs.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            _isAsset = EngineHost.AssetMode;
            // Every new GameObject gets a RectTransform here, while Unity gives a plain Transform
            // to objects that are not under a Canvas.
            _transform = new RectTransform();
            Attach(_transform);
            if (!_isAsset)
                EngineHost.Roots.Add(this);
        }

        public GameObject gameObject => this;

        public Transform transform => _transform;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy =>
            !_destroyed && _activeSelf &&
            ((object)_transform._parent == null || _transform._parent._gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed)
                return;
            var was = activeInHierarchy;
            _activeSelf = value;
            if (was == activeInHierarchy)
                return;
            if (value)
                EngineHost.Activate(this);
            else
                EngineHost.Deactivate(this);
        }

        /// <summary>
        /// Every object already has its RectTransform, which a Transform request returns.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            if (_transform is T existing)
                return existing;
            var component = (T)Activator.CreateInstance(typeof(T));
            Attach(component);
            if (component is MonoBehaviour mb && activeInHierarchy && EngineHost.MessagesAllowed(this))
                EngineHost.Wake(mb);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in _components)
                if (c is T found)
                    return found;
            return default(T);
        }

        /// <summary>
        /// Looks at this object first, then its parents; inactive objects are skipped as in Unity.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = (Transform)_transform; (object)t != null; t = t._parent)
            {
                if (!t._gameObject.activeInHierarchy)
                    continue;
                var found = t._gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (var c in go._components)
                if (c is T found)
                    result.Add(found);
            foreach (var child in go._transform._children)
                Collect(child._gameObject, includeInactive, result);
        }

        internal void Attach(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
            if (component is MonoBehaviour mb && !_isAsset)
                EngineHost.Behaviours.Add(mb);
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();

        internal Transform()
        {
        }

        // No matrices: positions are stored as given.
        public Vector3 position { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>
        /// worldPositionStays is ignored and no position is recomputed on reparenting, unlike
        /// Unity, which adjusts local values to keep the world position when it is true.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays) => EngineHost.SetParent(this, parent);

        public void Translate(float x, float y, float z) => position = position + new Vector3(x, y, z);
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition { get; set; }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>
        /// Centred on the pivot, sized by sizeDelta.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // Writes sizeDelta directly, which matches Unity only when both anchors sit at the
            // same point on that axis; Unity subtracts the anchored span of the parent.
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }

    public sealed class Canvas : Behaviour
    {
    }

    /// <summary>
    /// Only made by Resources.Load; there is no art, so every sprite is a blank placeholder.
    /// </summary>
    public sealed class Sprite : Object
    {
        internal Sprite(string name)
        {
            this.name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so AddComponent does not add the required component first, unlike
        /// Unity.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}
