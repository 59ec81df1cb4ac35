using Assets.Script.Core;
using Assets.Script.Packets;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Script.Client
{
    /// <summary>
    /// Queues requests and posts them to the game server as one XML document at a time; the
    /// scene's PacketManagerChecker drives it every frame.
    /// </summary>
    public static class PacketManager
    {
        static Packet[] _inFlight;
        static readonly List<Packet> _queue = new List<Packet>();
        static float _lastPostTime;
        static UnityWebRequest _request;
        static float _retryTime;

        /// <summary>
        /// Every concrete packet type, so one document can carry any mix of them.
        /// </summary>
        static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Packet[]),
            typeof(Packet).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Packet)) && !t.IsAbstract).ToArray());

        /// <summary>
        /// Nothing queued, nothing out, and nothing posted for that many seconds.
        /// </summary>
        internal static bool IdleFor(float seconds)
        {
            return _request == null && _queue.Count == 0 && Time.time - _lastPostTime > seconds;
        }

        public static void Send(Packet packet)
        {
            _queue.Add(packet);
        }

        public static void Send(IEnumerable<Packet> packets)
        {
            _queue.AddRange(packets);
        }

        public static void SendLoginPacket(string token)
        {
            Send(new Login { Platform = Configuration.Platform, Token = token });
        }

        /// <summary>
        /// Posts the queue unless a document is already out.
        /// </summary>
        internal static void Post()
        {
            if (_request != null || _queue.Count == 0 || Time.time < _retryTime)
                return;

            _inFlight = _queue.ToArray();
            _queue.Clear();
            using (var writer = new StringWriterViaUtf8())
            {
                Serializer.Serialize(writer, _inFlight);
                _request = new UnityWebRequest(UrlBuilder.Host + "/Packet", "POST");
                _request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(writer.ToString()));
            }
            _request.downloadHandler = new DownloadHandlerBuffer();
            _request.SetRequestHeader("Content-Type", "application/xml");
            // The session: the server knows the signed-in user by the token its Login answered.
            _request.SetRequestHeader("Token", Configuration.Token ?? string.Empty);
            _request.SendWebRequest();
            _lastPostTime = Time.time;
        }

        /// <summary>
        /// Runs the handler of each reply of the answered document, in order, on this thread.
        /// </summary>
        internal static void Receive()
        {
            if (_request == null || !_request.isDone)
                return;

            var request = _request;
            _request = null;
            if (request.isNetworkError)
            {
                Log.Warning("POST FAILED : {0}", request.error);
                // Sync requests are asked again by their check tasks; the player's own ones are
                // sent again after a second.
                var cancels = CharacterCommand.GetCancelList().ToArray();
                _queue.InsertRange(0, _inFlight.Where(t => !cancels.Contains(t.GetType())));
                _retryTime = Time.time + 1;
                return;
            }

            var replies = (Packet[])Serializer.Deserialize(new MemoryStream(request.downloadHandler.data));
            foreach (ReplyPacket reply in replies)
            {
                var handler = PacketHandler.Create(reply, Log.Instance);
                if (handler == null)
                    continue;

                if (reply.Result == "0")
                    handler.Do();
                else
                    handler.DoWhenFailed();
            }
        }
    }
}
