using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Assets.Script.Client;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Assets.Script.Tests
{
    /// <summary>
    /// One run of the client in-process, as the Player runs it: a fresh game server on a free
    /// loopback port and a scene loaded on the engine stand-in.
    /// </summary>
    public sealed class Session : IDisposable
    {
        static bool _registered;

        public Session(int scene = 1, Action<World> seed = null)
        {
            if (!_registered)
                Player.Scenes.Register();
            _registered = true;
            EngineHost.Reset();
            // An earlier session's play is over, and the device's settings outlive it in this process.
            GameStateHelper.PlayEnd();
            GameStateHelper.ReturnToMain = false;
            Configuration.Platform = Assets.Script.Packets.PlatformType.Guest;
            Configuration.Token = null;
            EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "AssetsScriptTests", Guid.NewGuid().ToString("N"));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server = new Server(port);
            seed?.Invoke(Server.World);
            Server.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER_HOST", Server.Url);
            SceneManager.LoadScene(scene);
            EngineHost.Step();
            if (scene == 1)
                Until(() => GameStateHelper.Ready, 20);
        }

        public Server Server { get; }

        public Hero Hero => Server.World.Users[0].Heroes[0];

        public Character Me => CharacterManager.Me;

        /// <summary>
        /// A tap, as the Player's call command does it: "PATH Component.Method [ARG]".
        /// </summary>
        public static void Call(string command) => Player.Program.Call(command);

        public static void Type(string path, string text) => Player.Program.TypeText(path + " " + text);

        public static T Find<T>(string path) => EngineHost.Find(path).GetComponent<T>();

        public static string Text(string path) => Find<Text>(path).text;

        public static void Until(Func<bool> condition, float seconds = 10)
        {
            Assert.True(EngineHost.RunUntil(condition, seconds), "timed out");
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }
}
