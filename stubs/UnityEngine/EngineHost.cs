// Stand-in for the Unity engine: the player loop (messages, coroutines, Invoke, deferred Destroy, Instantiate, scenes) and the host-side API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// What the Unity player does around the scripts. The public members are for the host (the
    /// Player and the tests) only.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>
        /// Frames are paced at a fixed 60 per second here, whereas Unity sets its pace from vsync
        /// and Application.targetFrameRate.
        /// </summary>
        const double FrameSeconds = 1.0 / 60;

        static readonly System.Diagnostics.Stopwatch Clock = System.Diagnostics.Stopwatch.StartNew();
        static readonly Dictionary<int, Action> SceneBuilders = new Dictionary<int, Action>();
        static readonly Dictionary<string, Func<GameObject>> PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Sprite> Sprites = new Dictionary<string, Sprite>();
        static readonly HashSet<string> KeysNext = new HashSet<string>();
        static readonly HashSet<string> KeysNow = new HashSet<string>();
        static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        static readonly List<Object> PendingDestroys = new List<Object>();

        // Scene and DontDestroyOnLoad roots (assets are in no list), and every MonoBehaviour on them.
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static int SceneHandle = 1;
        internal static bool SceneLoaded = true;

        static int _frame;
        static int _assetDepth;
        static int _holdDepth;
        static int? _pendingScene;

        public static List<Exception> Exceptions { get; } = new List<Exception>();

        public static bool QuitRequested { get; set; }

        public static string OpenedUrl { get; set; }

        public static string DataPath { get; set; } = Path.Combine(Path.GetTempPath(), "AssetsScriptPlayer");

        public static Vector3 MousePosition { get; set; }

        /// <summary>
        /// This reads real time since the class was first used, and the value changes within a
        /// frame. Unity's Time.time is fixed for the whole frame and scaled by Time.timeScale, and
        /// Invoke follows that scaled time. So here a time scale of 0 doesn't hold back a due
        /// Invoke.
        /// </summary>
        internal static float Now => (float)Clock.Elapsed.TotalSeconds;

        internal static bool AssetMode => _assetDepth > 0;

        // ---------------------------------------------------------------- host-side API

        public static void RegisterScene(int buildIndex, Action build) => SceneBuilders[buildIndex] = build;

        public static void RegisterPrefab(string path, Func<GameObject> build) => PrefabBuilders[path] = build;

        /// <summary>
        /// Every GameObject made while build runs is an asset: in no scene, never sent a message.
        /// </summary>
        public static GameObject CreatePrefab(Func<GameObject> build)
        {
            _assetDepth++;
            try
            {
                return build();
            }
            finally
            {
                _assetDepth--;
            }
        }

        public static void PressKey(string name) => KeysNext.Add(name.ToLowerInvariant());

        /// <summary>
        /// One frame: Starts, Updates, coroutines, Invokes, end-of-frame destroys, then a requested
        /// scene load.
        /// </summary>
        public static void Step()
        {
            _frame++;
            KeysNow.Clear();
            KeysNow.UnionWith(KeysNext);
            KeysNext.Clear();

            foreach (var mb in Behaviours.ToArray())
            {
                if (!mb._awakened || mb._started || !IsOn(mb))
                    continue;
                mb._started = true;
                if (Send(mb, "Start") is IEnumerator routine)
                    StartCoroutine(mb, routine);
            }

            // Each frame sends only Start and Update. Unity also sends FixedUpdate, LateUpdate and
            // other per-frame messages, so any such method on a script is never called here.
            foreach (var mb in Behaviours.ToArray())
                if (mb._started && IsOn(mb))
                    Send(mb, "Update");

            foreach (var c in Coroutines.ToArray())
                if (!c._done && c._frame < _frame && Ready(c))
                    Advance(c);
            Coroutines.RemoveAll(c => c._done);

            StepInvokes();
            FlushDestroys();

            if (_pendingScene.HasValue)
            {
                var index = _pendingScene.Value;
                _pendingScene = null;
                LoadSceneNow(index);
            }
        }

        public static void Run(float seconds) => RunUntil(() => false, seconds);

        /// <summary>
        /// Steps about 60 frames a second, sleeping between them.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (true)
            {
                if (condition())
                    return true;
                if (clock.Elapsed.TotalSeconds >= timeoutSeconds)
                    return false;
                var frameEnd = clock.Elapsed.TotalSeconds + FrameSeconds;
                Step();
                var rest = frameEnd - clock.Elapsed.TotalSeconds;
                if (rest > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
        }

        /// <summary>
        /// Sends OnApplicationQuit to every live MonoBehaviour that has woken.
        /// </summary>
        public static void Quit()
        {
            foreach (var mb in Behaviours.ToArray())
                if (mb._awakened && !mb._destroyed)
                    Send(mb, "OnApplicationQuit");
            QuitRequested = true;
        }

        /// <summary>
        /// For tests: destroys every object at once (with OnDestroy) and forgets all frame state.
        /// Registrations are kept.
        /// </summary>
        public static void Reset()
        {
            foreach (var root in Roots.ToArray())
                DestroyNow(root);
            Roots.Clear();
            Behaviours.Clear();
            PendingDestroys.Clear();
            _pendingScene = null;
            Prefabs.Clear();
            Sprites.Clear();
            Invokes.Clear();
            Coroutines.Clear();
            KeysNext.Clear();
            KeysNow.Clear();
            Exceptions.Clear();
            QuitRequested = false;
            OpenedUrl = null;
            SceneHandle++;
            SceneLoaded = true;
        }

        public static IEnumerable<GameObject> GetChildren(GameObject go) =>
            go._transform._children.Select(t => t._gameObject).ToArray();

        /// <summary>
        /// A live scene or DontDestroyOnLoad object by its slash-separated path of names from a
        /// root, inactive ones included.
        /// </summary>
        /// <summary>
        /// A segment "Name[i]" picks the i-th (from 0) of the siblings sharing that name.
        /// </summary>
        public static GameObject Find(string path) => FindIn(Roots.ToArray(), path.Trim('/').Split('/'), 0);

        static GameObject FindIn(IEnumerable<GameObject> level, string[] names, int index)
        {
            var name = names[index];
            var ordinal = -1;
            if (name.EndsWith("]") && name.LastIndexOf('[') > 0)
            {
                ordinal = int.Parse(name.Substring(name.LastIndexOf('[') + 1).TrimEnd(']'));
                name = name.Substring(0, name.LastIndexOf('['));
            }
            var matches = level.Where(go => go.name == name).ToArray();
            if (ordinal >= 0)
                matches = ordinal < matches.Length ? new[] { matches[ordinal] } : new GameObject[0];
            foreach (var go in matches)
            {
                if (index == names.Length - 1)
                    return go;
                var found = FindIn(GetChildren(go), names, index + 1);
                if ((object)found != null)
                    return found;
            }
            return null;
        }

        // ---------------------------------------------------------------- messages

        internal static bool MessagesAllowed(GameObject go) => !go._isAsset && _holdDepth == 0;

        static bool IsOn(MonoBehaviour mb) => mb._on && !mb._destroyed && mb._gameObject.activeInHierarchy;

        /// <summary>
        /// The most derived declaration of a parameterless method, private ones included.
        /// </summary>
        static MethodInfo FindMethod(Type type, string name)
        {
            if (Methods.TryGetValue((type, name), out var method))
                return method;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                       BindingFlags.DeclaredOnly;
            for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                method = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
            return Methods[(type, name)] = method;
        }

        /// <summary>
        /// An exception is written out and kept, and the frame goes on, as Unity logs and continues.
        /// </summary>
        static object Call(MethodInfo method, MonoBehaviour target)
        {
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Console.Error.WriteLine(e);
            Exceptions.Add(e);
        }

        static object Send(MonoBehaviour mb, string message)
        {
            var method = FindMethod(mb.GetType(), message);
            return method == null ? null : Call(method, mb);
        }

        /// <summary>
        /// Awake once, then OnEnable if enabled; each is checked again as a message may change state.
        /// </summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (mb._destroyed)
                return;
            if (!mb._awakened)
            {
                mb._awakened = true;
                Send(mb, "Awake");
            }
            if (mb._enabled && !mb._on && !mb._destroyed && mb._gameObject.activeInHierarchy)
            {
                mb._on = true;
                Send(mb, "OnEnable");
            }
        }

        static void TurnOff(MonoBehaviour mb)
        {
            if (!mb._on)
                return;
            mb._on = false;
            if (MessagesAllowed(mb._gameObject))
                Send(mb, "OnDisable");
        }

        /// <summary>
        /// The object has just become active in the hierarchy.
        /// </summary>
        internal static void Activate(GameObject go)
        {
            if (!MessagesAllowed(go))
                return;
            foreach (var c in go._components.ToArray())
            {
                if (!go.activeInHierarchy)
                    return;
                if (c is MonoBehaviour mb)
                    Wake(mb);
            }
            foreach (var child in go._transform._children.ToArray())
                if (go.activeInHierarchy && child._gameObject._activeSelf)
                    Activate(child._gameObject);
        }

        /// <summary>
        /// The object has just become inactive in the hierarchy: OnDisable, and its coroutines die.
        /// </summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    KillCoroutines(mb);
                    TurnOff(mb);
                }
            }
            foreach (var child in go._transform._children.ToArray())
                if (child._gameObject._activeSelf)
                    Deactivate(child._gameObject);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour mb) || (object)mb._gameObject == null || mb._destroyed ||
                !mb._awakened || !mb._gameObject.activeInHierarchy || !MessagesAllowed(mb._gameObject))
                return;
            if (mb._enabled)
                Wake(mb);
            else
                TurnOff(mb);
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // Unity refuses coroutines on inactive objects.
            if (owner._destroyed || owner._gameObject._isAsset || !owner._gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '{0}' is inactive!",
                    owner.name);
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            Coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        static void Advance(Coroutine c)
        {
            c._frame = _frame;
            try
            {
                if (c._routine.MoveNext())
                    c._current = c._routine.Current;
                else
                    c._done = true;
            }
            catch (Exception e)
            {
                c._done = true;
                Report(e);
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c._current)
            {
                case Coroutine inner:
                    return inner._done;
                case AsyncOperation operation:
                    return operation.isDone;
                case CustomYieldInstruction instruction:
                    try
                    {
                        return !instruction.keepWaiting;
                    }
                    catch (Exception e)
                    {
                        c._done = true;
                        Report(e);
                        return false;
                    }
                default:
                    return true;
            }
        }

        static void KillCoroutines(MonoBehaviour owner)
        {
            foreach (var c in Coroutines)
                if (ReferenceEquals(c._owner, owner))
                    c._done = true;
        }

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Name;
            public float Due;
            public float Period;
            public int Frame;
        }

        /// <summary>
        /// A period of 0 means once.
        /// </summary>
        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float period) =>
            Invokes.Add(new InvokeEntry { Owner = owner, Name = name, Due = Now + time, Period = period, Frame = _frame });

        internal static void CancelInvoke(MonoBehaviour owner, string name) =>
            Invokes.RemoveAll(i => ReferenceEquals(i.Owner, owner) && (name == null || i.Name == name));

        /// <summary>
        /// Due Invokes run from the next frame on, also on inactive objects, until destroyed.
        /// </summary>
        static void StepInvokes()
        {
            foreach (var i in Invokes.ToArray())
            {
                if (!Invokes.Contains(i) || i.Frame >= _frame || Now < i.Due)
                    continue;
                if (i.Period > 0)
                    i.Due += i.Period;
                else
                    Invokes.Remove(i);
                var method = FindMethod(i.Owner.GetType(), i.Name);
                if (method == null)
                {
                    Console.Error.WriteLine("Trying to Invoke method: {0}.{1} couldn't be called.",
                        i.Owner.GetType().Name, i.Name);
                    Invokes.Remove(i);
                    continue;
                }
                Call(method, i.Owner);
            }
        }

        // ---------------------------------------------------------------- hierarchy and Destroy

        internal static void SetParent(Transform t, Transform parent)
        {
            var go = t._gameObject;
            var was = go.activeInHierarchy;
            var root = t;
            while ((object)root._parent != null)
                root = root._parent;
            Detach(t);
            if ((object)parent == null)
            {
                // A former child stays in its old root's scene.
                go._dontDestroyOnLoad = root._gameObject._dontDestroyOnLoad;
                if (!go._isAsset)
                    Roots.Add(go);
            }
            else
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            if (was == go.activeInHierarchy)
                return;
            if (was)
                Deactivate(go);
            else
                Activate(go);
        }

        static void Detach(Transform t)
        {
            if ((object)t._parent != null)
                t._parent._children.Remove(t);
            else
                Roots.Remove(t._gameObject);
            t._parent = null;
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj == null || PendingDestroys.Contains(obj))
                return;
            PendingDestroys.Add(obj);
        }

        static void FlushDestroys()
        {
            while (PendingDestroys.Count > 0)
            {
                var batch = PendingDestroys.ToArray();
                PendingDestroys.Clear();
                foreach (var obj in batch)
                    DestroyNow(obj);
            }
        }

        /// <summary>
        /// OnDisable for what was enabled, then OnDestroy for what had woken, then the object and its
        /// children compare equal to null.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
                return;
            // A Transform passed here matches none of the branches below and is left as it is,
            // with no message. Unity refuses to destroy a Transform and logs an error.
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                AddSubtree(go, all);
                foreach (var g in all)
                    foreach (var mb in g._components.OfType<MonoBehaviour>().ToArray())
                    {
                        KillCoroutines(mb);
                        TurnOff(mb);
                    }
                foreach (var g in all)
                    foreach (var mb in g._components.OfType<MonoBehaviour>().ToArray())
                        if (mb._awakened && MessagesAllowed(g))
                            Send(mb, "OnDestroy");
                Detach(go._transform);
                foreach (var g in all)
                {
                    foreach (var c in g._components)
                        Forget(c);
                    g._destroyed = true;
                }
            }
            else if (obj is MonoBehaviour mb)
            {
                KillCoroutines(mb);
                TurnOff(mb);
                if (mb._awakened && MessagesAllowed(mb._gameObject))
                    Send(mb, "OnDestroy");
                mb._gameObject._components.Remove(mb);
                Forget(mb);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c._gameObject._components.Remove(c);
                Forget(c);
            }
            else if (!(obj is Component))
            {
                obj._destroyed = true;
            }
        }

        static void AddSubtree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go._transform._children)
                AddSubtree(child._gameObject, all);
        }

        static void Forget(Component c)
        {
            c._destroyed = true;
            if (!(c is MonoBehaviour mb))
                return;
            Behaviours.Remove(mb);
            KillCoroutines(mb);
            Invokes.RemoveAll(i => ReferenceEquals(i.Owner, mb));
        }

        // ---------------------------------------------------------------- queries and Resources

        /// <summary>
        /// Components of type T on active scene and DontDestroyOnLoad objects, roots in order,
        /// depth first.
        /// </summary>
        internal static IEnumerable<T> FindAll<T>() where T : Object =>
            Roots.ToArray().SelectMany(root => root.GetComponentsInChildren<T>(false));

        internal static bool KeyUp(string name) => KeysNow.Contains(name.ToLowerInvariant());

        internal static GameObject LoadPrefab(string path)
        {
            if (Prefabs.TryGetValue(path, out var prefab))
                return prefab;
            if (!PrefabBuilders.TryGetValue(path, out var build))
                return null;
            return Prefabs[path] = CreatePrefab(build);
        }

        internal static Sprite LoadSprite(string path)
        {
            // Any path gives a Sprite, made on first request and reused afterwards. Unity's
            // Resources.Load gives null when no asset exists at the path.
            if (!Sprites.TryGetValue(path, out var sprite))
                Sprites[path] = sprite = new Sprite(path);
            return sprite;
        }

        // ---------------------------------------------------------------- Instantiate

        /// <summary>
        /// Clones the whole hierarchy as a new root of the active scene, then wakes it if active.
        /// </summary>
        internal static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?._gameObject;
            if ((object)source == null)
                throw new ArgumentException("Only a GameObject or a Component can be instantiated.");
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c)
                    CopyFields(c, (Component)pair.Value, map);
            if (clone._activeSelf)
                Activate(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { _activeSelf = source._activeSelf };
            map[source] = go;
            if ((object)parent != null)
            {
                Detach(go._transform);
                go._transform._parent = parent;
                parent._children.Add(go._transform);
            }
            foreach (var c in source._components)
            {
                if (c is Transform)
                {
                    map[c] = go._transform;
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in source._transform._children)
                CloneTree(child._gameObject, go._transform, map);
            return go;
        }

        /// <summary>
        /// What Unity would serialize: public fields of project components, every field of the
        /// engine's own components except its bookkeeping ([NonSerialized]) and UnityEvents, and
        /// the enabled flag.
        /// </summary>
        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour behaviour)
                ((Behaviour)target)._enabled = behaviour._enabled;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                       BindingFlags.DeclaredOnly;
            for (var t = source.GetType();
                 t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component);
                 t = t.BaseType)
            {
                var engine = t.Assembly == typeof(Object).Assembly;
                // Of a project component, only public fields are copied. Unity also copies private
                // fields marked [SerializeField], but a clone made here keeps the defaults from
                // the constructor for them. UnityEvent fields are skipped for every component,
                // while Unity copies their persistent listeners into the clone.
                foreach (var f in t.GetFields(flags))
                    if ((engine || f.IsPublic) && Serialized(f) && !IsEvent(f.FieldType))
                        f.SetValue(target, CloneValue(f.GetValue(source), map, 0));
            }
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        static bool IsEvent(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (t == typeof(Events.UnityEvent) ||
                    (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Events.UnityEvent<>)))
                    return true;
            return false;
        }

        /// <summary>
        /// References into the cloned hierarchy point at the clone's counterparts, also inside arrays
        /// and the project's [Serializable] classes (copied by value, as Unity does).
        /// </summary>
        static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++)
                        copy.SetValue(CloneValue(array.GetValue(i), map, depth), i);
                    return copy;
            }
            var type = value.GetType();
            // Values from core-library or System assemblies are returned as the same instance, and
            // a List<T> is one of them. So a serialized list field ends up shared by the original
            // and the clone, and references inside it still point into the original hierarchy.
            // Unity copies serialized lists element by element and remaps those references.
            if (!type.IsClass || depth >= 10 || !type.IsDefined(typeof(SerializableAttribute), false) ||
                type.Assembly == typeof(object).Assembly || type.Assembly == typeof(Object).Assembly ||
                type.Assembly.GetName().Name.StartsWith("System"))
                return value;
            var clone = Activator.CreateInstance(type, true);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (Serialized(f))
                    f.SetValue(clone, CloneValue(f.GetValue(value), map, depth + 1));
            return clone;
        }

        // ---------------------------------------------------------------- scenes

        internal static void RequestScene(int buildIndex)
        {
            if (!SceneBuilders.ContainsKey(buildIndex))
            {
                Console.Error.WriteLine("Scene with build index {0} couldn't be loaded: it is not registered.",
                    buildIndex);
                return;
            }
            _pendingScene = buildIndex;
        }

        /// <summary>
        /// The old scene goes (DontDestroyOnLoad roots stay), the builder runs with messages held
        /// back, then everything active it made wakes.
        /// </summary>
        static void LoadSceneNow(int buildIndex)
        {
            SceneLoaded = false;
            foreach (var root in Roots.ToArray())
                if (!root._dontDestroyOnLoad)
                    DestroyNow(root);
            SceneHandle++;
            _holdDepth++;
            try
            {
                SceneBuilders[buildIndex]();
            }
            catch (Exception e)
            {
                Report(e);
            }
            finally
            {
                _holdDepth--;
            }
            foreach (var root in Roots.ToArray())
                if (root._activeSelf)
                    Activate(root);
            SceneLoaded = true;
        }

        internal static GameObject[] GetSceneRoots(int handle) =>
            handle == SceneHandle ? Roots.Where(r => !r._dontDestroyOnLoad).ToArray() : new GameObject[0];
    }
}
