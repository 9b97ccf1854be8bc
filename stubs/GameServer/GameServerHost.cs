// Stand-in for the game's own server (its HTTP side: DbScripts and FbScripts PHP endpoints, ping page, version.php, ServerTime.php, skin bundles, profile pictures).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace GameServer
{
    /// <summary>
    /// Serves the game's server paths on 127.0.0.1; the engine stand-in's WWW sends every http(s) URL here,
    /// keeping path and query. Routes on the path alone.
    /// </summary>
    public static class GameServerHost
    {
        /// <summary>
        /// The Facebook app id GetAppID.php answers; the achievement definitions carry it as application.id.
        /// </summary>
        internal const string AppId = "100000000000001";

        /// <summary>
        /// What version.php announces: the server version and the what's-new text (the update is never forced).
        /// </summary>
        public static string Version = "1.0";
        public static string WhatsNew = string.Empty;

        static readonly string[] Skins = { "default", "skin001", "skin002" };
        static readonly Dictionary<int, byte[]> _pictures = new Dictionary<int, byte[]>();
        static HttpListener _listener;
        static GameStore _store;

        public static string BaseUrl { get; private set; }

        /// <summary>
        /// Loads dataFile (if it exists; null keeps everything in memory only), binds a free port on
        /// 127.0.0.1 and serves on a background thread. Returns "http://127.0.0.1:PORT".
        /// </summary>
        public static string Start(string dataFile)
        {
            _store = new GameStore(dataFile);
            for (int attempt = 0; ; attempt++)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (attempt < 5)
                {
                    listener.Close();
                    continue;
                }
                _listener = listener;
                BaseUrl = "http://127.0.0.1:" + port;
                break;
            }
            new Thread(() => Serve(_listener)) { IsBackground = true, Name = "GameServer" }.Start();
            return BaseUrl;
        }

        /// <summary>
        /// The achievement URLs UnlockFbAchievement.php recorded for the user (for the tests).
        /// </summary>
        public static string[] GetUnlockedAchievements(string userId) => _store == null ? new string[0] : _store.UnlockedAchievements(userId);

        /// <summary>
        /// The last score ReportFbScore.php recorded for the user, -1 if none (for the tests).
        /// </summary>
        public static int GetFacebookScore(string userId) => _store == null ? -1 : _store.FacebookScore(userId);

        /// <summary>
        /// The text of bundle &lt;skinId&gt;_&lt;part&gt;.unity3d: one asset a line, "name Type [Component ...]";
        /// null for an unknown skin or part.
        /// </summary>
        static string GetSkinBundle(string skinId, string part)
        {
            if (Array.IndexOf(Skins, skinId) < 0)
            {
                return null;
            }
            switch (part)
            {
                case "Backgrounds":
                    return "texture0 Texture2D\ntexture1 Texture2D\ntexture2 Texture2D\n";
                case "SD":
                case "HD":
                case "SHD":
                    return "GameAtlas" + part + " Texture2D\nGameAtlas" + part + " GameObject UIAtlas\nButtonFont" + part + " GameObject UIFont\n"
                        + "ScoreFont" + part + " GameObject UIFont\nTextFont" + part + " GameObject UIFont\n";
                case "Scenery":
                    return "Scenery GameObject\n";
                default:
                    return null;
            }
        }

        static void Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("GameServer: " + context.Request.Url.AbsolutePath + ": " + e.Message);
                    try
                    {
                        Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            NameValueCollection f = HttpUtility.ParseQueryString(request.Url.Query);
            if (request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    f.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
                }
            }
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            string[] segments = path.Trim('/').Split('/');
            string last = segments[segments.Length - 1];
            int status = 404;
            string text = "Not found";
            byte[] bytes = null;

            if (segments.Length == 3 && segments[0] == "iCTS" && segments[1] == "DbScripts" && last.EndsWith(".php"))
            {
                text = _store.Db(last.Substring(0, last.Length - 4), f);
                status = text == null ? 404 : 200;
            }
            else if (segments.Length == 3 && segments[0] == "iCTS" && segments[1] == "FbScripts" && last.EndsWith(".php"))
            {
                (status, text) = _store.Fb(last.Substring(0, last.Length - 4), f);
                if (status == 0)
                {
                    (status, text) = (404, "Not found");
                }
            }
            else if (path == "/ping_do_not_delete.html")
            {
                (status, text) = (200, "<html><body>pong</body></html>");
            }
            else if (path == "/iCTS/version.php")
            {
                (status, text) = (200, Version + "\n" + "NoForceUpdate" + "\n" + WhatsNew + "\n");
            }
            else if (path == "/iCTS/ServerTime.php")
            {
                (status, text) = (200, DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
            }
            else if (segments.Length == 4 && segments[0] == "iCTS" && segments[1] == "AssetBundles" && last.EndsWith(".unity3d"))
            {
                string name = last.Substring(0, last.Length - ".unity3d".Length);
                int split = name.LastIndexOf('_');
                string bundle = split > 0 ? GetSkinBundle(name.Substring(0, split), name.Substring(split + 1)) : null;
                // A level's background bundle (Level<N>_Backgrounds), as the bundle loader test bench asks for.
                if (bundle == null && name.StartsWith("Level") && name.EndsWith("_Backgrounds") && int.TryParse(name.Substring(5, split - 5), out int level) && level >= 1 && level <= 10)
                {
                    bundle = "texture Texture2D\n";
                }
                if (bundle != null)
                {
                    (status, bytes) = (200, Encoding.UTF8.GetBytes(bundle));
                }
            }
            else if (segments.Length == 2 && segments[1] == "picture")
            {
                (status, bytes) = (200, Picture(f["type"]));
            }

            if (bytes != null)
            {
                Reply(context, status, last.EndsWith(".unity3d") ? "application/octet-stream" : "image/png", bytes);
            }
            else
            {
                Reply(context, status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text ?? string.Empty));
            }
        }

        static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        /// <summary>
        /// A blank light-grey RGBA PNG in the size the graph gives for that type (never 8x8, which the game treats as failed).
        /// </summary>
        static byte[] Picture(string type)
        {
            int size = type == "normal" ? 100 : type == "large" ? 200 : 50;
            lock (_pictures)
            {
                if (_pictures.TryGetValue(size, out byte[] cached))
                {
                    return cached;
                }
                byte[] raw = new byte[size * (1 + size * 4)];
                for (int i = 0; i < raw.Length; i++)
                {
                    // Each row starts with filter type 0; every pixel is (200, 200, 200, 255).
                    int column = i % (1 + size * 4);
                    raw[i] = column == 0 ? (byte)0 : column % 4 == 0 ? (byte)255 : (byte)200;
                }
                MemoryStream compressed = new MemoryStream();
                using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
                {
                    zlib.Write(raw, 0, raw.Length);
                }
                byte[] header = new byte[13];
                WriteInt(header, 0, size);
                WriteInt(header, 4, size);
                header[8] = 8;
                header[9] = 6;
                MemoryStream png = new MemoryStream();
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed.ToArray());
                WriteChunk(png, "IEND", new byte[0]);
                return _pictures[size] = png.ToArray();
            }
        }

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] chunk = new byte[12 + data.Length];
            WriteInt(chunk, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            Array.Copy(data, 0, chunk, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            WriteInt(chunk, 8 + data.Length, (int)~crc);
            png.Write(chunk, 0, chunk.Length);
        }

        static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
