// Stand-in for the game's server: HTTP on 127.0.0.1 only; GET /Locale/{code}.xml and POST /Packet (XML documents of packets).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Assets.Script.Packets;

namespace GameServer
{
    public class Server
    {
        static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Packet[]),
            typeof(Packet).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Packet)) && !t.IsAbstract).ToArray());

        readonly HttpListener _listener = new HttpListener();
        readonly string _folder = AppContext.BaseDirectory;

        public Server(int port)
        {
            Url = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(Url + "/");
            World = World.Load(Path.Combine(_folder, "World.xml"));
        }

        public string Url { get; }

        public World World { get; }

        public void Start()
        {
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    var context = await _listener.GetContextAsync();
                    _ = Task.Run(() => Answer(context));
                }
            });
        }

        public void Stop()
        {
            _listener.Close();
        }

        void Answer(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            var response = context.Response;
            try
            {
                if (context.Request.HttpMethod == "POST" && path == "/Packet")
                {
                    var requests = (Packet[])Serializer.Deserialize(context.Request.InputStream);
                    Packet[] replies;
                    lock (World)
                        replies = World.Handle(context.Request.Headers["Token"], requests);
                    response.ContentType = "application/xml";
                    Serializer.Serialize(response.OutputStream, replies);
                }
                else if (path.StartsWith("/Locale/") && File.Exists(Path.Combine(_folder, "Locale", Path.GetFileName(path))))
                {
                    var body = File.ReadAllBytes(Path.Combine(_folder, "Locale", Path.GetFileName(path)));
                    response.ContentType = "application/xml";
                    response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    response.StatusCode = 404;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                response.StatusCode = 500;
            }
            response.Close();
        }
    }
}
