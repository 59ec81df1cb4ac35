// Stand-in for the Unity engine: Time, Input, Application, Debug, Resources, yield instructions, SceneManagement and SocialPlatforms.ILocalUser.
using System;
using System.Collections;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Real seconds since the engine started.
        /// </summary>
        public static float time => EngineHost.Now;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        public static Vector3 mousePosition => EngineHost.MousePosition;

        /// <summary>
        /// True during the frame after EngineHost.PressKey.
        /// </summary>
        public static bool GetKeyUp(string name) => EngineHost.KeyUp(name);

        public static bool GetKeyUp(KeyCode key) => key == KeyCode.Escape && EngineHost.KeyUp("escape");
    }

    public static class Application
    {
        public static bool isEditor => false;

        public static bool runInBackground { get; set; }

        public static string identifier => "local.player";

        public static string temporaryCachePath => Folder("Cache");

        public static string persistentDataPath => Folder("Data");

        /// <summary>
        /// Only asks the host to stop.
        /// </summary>
        public static void Quit() => EngineHost.QuitRequested = true;

        /// <summary>
        /// Opens nothing; the host can read the address.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.OpenedUrl = url;

        static string Folder(string name)
        {
            var path = Path.Combine(EngineHost.DataPath, name);
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.Error.WriteLine(message);
    }

    public static class Resources
    {
        /// <summary>
        /// Prefabs come from the host's registered builders; any "Image/..." sprite is a blank
        /// placeholder; anything else is null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (string.IsNullOrEmpty(path))
                return null;
            if (typeof(T) == typeof(GameObject))
                return EngineHost.LoadPrefab(path) as T;
            if (typeof(T) == typeof(Sprite) && path.StartsWith("Image/", StringComparison.Ordinal))
                return EngineHost.LoadSprite(path) as T;
            return null;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _routine;
        internal object _current;
        internal bool _done;
        internal int _frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        // Set from the thread that completes the operation.
        volatile bool _isDone;

        public bool isDone => _isDone;

        internal void Complete() => _isDone = true;
    }

    /// <summary>
    /// A waiting coroutine polls keepWaiting once a frame.
    /// </summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => _predicate();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int _handle;

        /// <summary>
        /// False while the scene is being built and woken, and for a scene that has been replaced.
        /// </summary>
        public bool isLoaded => _handle == EngineHost.SceneHandle && EngineHost.SceneLoaded;

        /// <summary>
        /// Live roots, inactive ones included; DontDestroyOnLoad objects and assets excluded.
        /// </summary>
        public GameObject[] GetRootGameObjects() => EngineHost.GetSceneRoots(_handle);
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { _handle = EngineHost.SceneHandle };

        /// <summary>
        /// Loads at the end of the current frame, as Unity does.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => EngineHost.RequestScene(sceneBuildIndex);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}
