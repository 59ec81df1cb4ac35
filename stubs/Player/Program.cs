// Stand-in for the Unity player: starts the game server, loads a scene and runs frames in real time while reading commands.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// dotnet run --project stubs/Player [-- --scene N]; commands on standard input:
    /// wait S | screen | call PATH Component.Method [ARG] | type PATH TEXT | key escape | quit.
    /// </summary>
    public static class Program
    {
        const int FrameMilliseconds = 16;

        public static int Main(string[] args)
        {
            var scene = 0;
            for (var i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--scene")
                    scene = int.Parse(args[i + 1], CultureInfo.InvariantCulture);

            var port = FreePort();
            var log = Path.Combine(EngineHost.DataPath, "GameServer.log");
            using var listening = new ManualResetEventSlim();
            using var server = StartServer(port, log, listening);
            try
            {
                Environment.SetEnvironmentVariable("GAME_SERVER_HOST", $"http://127.0.0.1:{port}");
                if (!WaitForServer(server, listening))
                {
                    Console.Error.WriteLine("The game server did not start; see " + log);
                    return 1;
                }
                Scenes.Register();
                SceneManager.LoadScene(scene);
                Run(ReadCommands());
                EngineHost.Quit();
                return 0;
            }
            finally
            {
                server.Kill(true);
                server.WaitForExit();
            }
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The server's output goes to a log file, apart from ours; its "Listening on" line sets listening.
        /// </summary>
        static Process StartServer(int port, string log, ManualResetEventSlim listening)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            // Shared, so that a second player running at the same time does not fail on it.
            var writer = new StreamWriter(new FileStream(log, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                { AutoFlush = true };
            var info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            info.ArgumentList.Add(typeof(GameServer.Server).Assembly.Location);
            info.ArgumentList.Add("--port");
            info.ArgumentList.Add(port.ToString(CultureInfo.InvariantCulture));
            var process = new Process { StartInfo = info };
            DataReceivedEventHandler write = (s, e) =>
            {
                if (e.Data == null)
                    return;
                if (e.Data.StartsWith("Listening on", StringComparison.Ordinal))
                    listening.Set();
                lock (writer)
                    writer.WriteLine(e.Data);
            };
            process.OutputDataReceived += write;
            process.ErrorDataReceived += write;
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        /// <summary>
        /// Waits for the server's own word: a probe connecting while it still starts can crash it.
        /// </summary>
        static bool WaitForServer(Process server, ManualResetEventSlim listening)
        {
            var clock = Stopwatch.StartNew();
            while (!server.HasExited && clock.Elapsed.TotalSeconds < 30)
            {
                if (listening.Wait(100))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Lines are read on a background thread so that frames keep running while none comes.
        /// </summary>
        static BlockingCollection<string> ReadCommands()
        {
            var commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    commands.Add(line);
                commands.CompleteAdding();
            }) { IsBackground = true }.Start();
            return commands;
        }

        static void Run(BlockingCollection<string> commands)
        {
            while (!EngineHost.QuitRequested)
            {
                EngineHost.Step();
                if (commands.TryTake(out var line, FrameMilliseconds))
                {
                    if (!Execute(line.TrimEnd('\r')))
                        return;
                }
                else if (commands.IsCompleted)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// False for quit.
        /// </summary>
        static bool Execute(string line)
        {
            // The rest of the line is kept as typed: a text argument may have spaces.
            var parts = line.TrimStart().Split(' ', 2);
            var rest = parts.Length > 1 ? parts[1] : "";
            switch (parts[0])
            {
                case "":
                    break;
                case "wait":
                    if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                        EngineHost.RunUntil(() => EngineHost.QuitRequested, seconds);
                    else
                        Console.WriteLine("usage: wait SECONDS");
                    break;
                case "screen":
                    Screen();
                    break;
                case "call":
                    Report(() => Call(rest));
                    break;
                case "type":
                    Report(() => TypeText(rest));
                    break;
                case "key":
                    EngineHost.PressKey(rest.Trim());
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + parts[0]);
                    break;
            }
            return true;
        }

        static void Report(Action action)
        {
            try
            {
                action();
                Console.WriteLine("ok");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Active objects from the roots (the scene's and DontDestroyOnLoad ones) down, one line for
        /// each that shows something.
        /// </summary>
        static void Screen()
        {
            var all = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToArray();
            var children = all.SelectMany(EngineHost.GetChildren).ToHashSet();
            foreach (var root in all.Where(go => !children.Contains(go)))
                Print(root, root.name);
        }

        static void Print(GameObject go, string path)
        {
            if (!go.activeInHierarchy)
                return;
            var shown = new StringBuilder();
            var text = go.GetComponent<Text>();
            if (text != null)
                shown.Append($"  text={Quote(text.text)}");
            var button = go.GetComponent<Button>();
            if (button != null)
                shown.Append($"  interactable={Lower(button.interactable)}");
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null)
                shown.Append($"  isOn={Lower(toggle.isOn)}");
            var input = go.GetComponent<InputField>();
            if (input != null)
                shown.Append($"  input={Quote(input.text)}");
            var image = go.GetComponent<Image>();
            if (image != null && image.fillAmount < 1)
                shown.Append($"  fillAmount={image.fillAmount.ToString("0.###", CultureInfo.InvariantCulture)}");
            if (shown.Length > 0)
                Console.WriteLine(path + shown);
            var children = EngineHost.GetChildren(go).ToArray();
            foreach (var child in children)
            {
                // Siblings sharing a name, such as list entries, are told apart as Name[i].
                var same = children.Where(t => t.name == child.name).ToList();
                Print(child, path + "/" + child.name + (same.Count > 1 ? $"[{same.IndexOf(child)}]" : ""));
            }
        }

        static string Lower(bool value) => value ? "true" : "false";

        static string Quote(string value) =>
            "\"" + (value ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n") + "\"";

        static GameObject Find(string path) =>
            EngineHost.Find(path) ?? throw new InvalidOperationException("no object " + path);

        /// <summary>
        /// PATH Component.Method [ARG]: what a tap or an edit wired in the scene would run.
        /// </summary>
        public static void Call(string rest)
        {
            var parts = rest.Split(' ', 3);
            if (parts.Length < 2 || !parts[1].Contains('.'))
                throw new InvalidOperationException("usage: call PATH Component.Method [ARG]");
            var go = Find(parts[0]);
            var names = parts[1].Split('.', 2);
            // A control wired straight to an object's SetActive names GameObject.
            var component = names[0] == nameof(GameObject) ? go : (object)go.GetComponentsInChildren<Component>(true)
                                .FirstOrDefault(c => c.gameObject == go && c.GetType().Name == names[0]) ??
                            throw new InvalidOperationException($"no {names[0]} on {parts[0]}");
            var arg = parts.Length > 2 ? parts[2] : null;
            var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                             .FirstOrDefault(m => m.Name == names[1] && m.GetParameters().Length == (arg == null ? 0 : 1)) ??
                         throw new InvalidOperationException($"no public {parts[1]} taking {(arg == null ? "no" : "one")} argument");
            var args = method.GetParameters().Select(p => Convert(arg, p.ParameterType, go)).ToArray();
            method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static object Convert(string arg, Type type, GameObject target)
        {
            if (typeof(BaseEventData).IsAssignableFrom(type))
            {
                // ARG is the path under the pointer, or the x distance moved since the last event.
                float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var x);
                return new PointerEventData { pointerDrag = target, pointerEnter = EngineHost.Find(arg), dragging = true, delta = new Vector2(x, 0) };
            }
            if (type.IsEnum)
                return Enum.Parse(type, arg, true);
            return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// PATH TEXT: the InputField's text, as typed.
        /// </summary>
        public static void TypeText(string rest)
        {
            var parts = rest.Split(' ', 2);
            var input = Find(parts[0]).GetComponent<InputField>() ??
                        throw new InvalidOperationException("no InputField on " + parts[0]);
            input.text = parts.Length > 1 ? parts[1] : "";
        }
    }
}
