// Stand-in for the Unity engine's WWW, WWWForm and AssetBundle (UnityEngine): requests over HTTP and file://.
// A setting (WWW.serverOverride) sends every http(s) request to the game-server stand-in on this machine, keeping
// the path and query. A request is answered before the constructor returns; the caller still yields on it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", _fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>Where http(s) requests go instead of their host, e.g. "http://127.0.0.1:41234" (null: as written).</summary>
        public static string serverOverride;

        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private static readonly Dictionary<string, byte[]> _cache = new Dictionary<string, byte[]>();
        private byte[] _bytes = new byte[0];
        private Texture2D _texture;
        private AssetBundle _assetBundle;

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, form.data) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("file://") || !url.Contains("://"))
                {
                    string path = url.StartsWith("file://") ? url.Substring(7) : url;
                    if (File.Exists(path))
                    {
                        _bytes = File.ReadAllBytes(path);
                    }
                    else
                    {
                        error = "Couldn't open file " + path;
                    }
                    return;
                }
                Uri uri = new Uri(url);
                if (serverOverride != null && (uri.Scheme == "http" || uri.Scheme == "https"))
                {
                    uri = new Uri(serverOverride.TrimEnd('/') + uri.PathAndQuery);
                }
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                using (HttpResponseMessage response = _client.Send(request))
                {
                    _bytes = response.Content.ReadAsByteArrayAsync().Result;
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
                _bytes = new byte[0];
            }
        }

        private WWW(string url, byte[] cached, bool fromCache)
        {
            this.url = url;
            _bytes = cached;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            byte[] cached;
            if (_cache.TryGetValue(url + "#" + version, out cached))
            {
                return new WWW(url, cached, true);
            }
            WWW www = new WWW(url);
            if (www.error == null)
            {
                _cache[url + "#" + version] = www._bytes;
            }
            return www;
        }

        internal static bool CleanCache()
        {
            _cache.Clear();
            return true;
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public byte[] bytes { get { return _bytes; } }
        public string text { get { return Encoding.UTF8.GetString(_bytes); } }
        public override bool keepWaiting { get { return false; } }

        /// <summary>The image in the answer; an 8x8 placeholder when it isn't one, as the engine gives.</summary>
        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = Texture2D.FromPng(_bytes) ?? new Texture2D(8, 8);
                    _texture.name = Path.GetFileNameWithoutExtension(new Uri(url.Contains("://") ? url : "file://" + url).AbsolutePath);
                }
                return _texture;
            }
        }

        public AssetBundle assetBundle
        {
            get { return _assetBundle ?? (_assetBundle = error == null ? new AssetBundle(text) : null); }
        }

        public void Dispose() { }
    }

    /// <summary>
    /// A bundle is a text file, one asset a line: "name Type [Component ...]". A Texture2D asset is a blank
    /// placeholder of that name; a GameObject asset is an inactive object carrying the components named, or, when it
    /// names none, the skin's version of the prefab of that name the scene was built from (a prefab is kept inactive
    /// under a holder): a copy of it, since the skin's own art isn't here.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        private readonly Dictionary<string, string[]> _assets = new Dictionary<string, string[]>();

        internal AssetBundle(string text)
        {
            foreach (string line in text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length >= 2)
                {
                    _assets[parts[0] + "|" + parts[1]] = parts.Skip(2).ToArray();
                }
            }
        }

        public Object Load(string name, Type type)
        {
            string[] components;
            if (!_assets.TryGetValue(name + "|" + type.Name, out components))
            {
                return null;
            }
            if (type == typeof(GameObject))
            {
                GameObject prefab = PlayerLoop.gameObjects.FirstOrDefault(g => g.name == name && g.transform.parent != null && !g.activeInHierarchy);
                if (components.Length == 0 && prefab != null)
                {
                    GameObject copy = Object.CloneInactive(prefab);
                    copy.name = name;
                    return copy;
                }
                GameObject go = new GameObject(name, false);
                foreach (string c in components)
                {
                    go.CreateComponent(PlayerLoop.FindType(c));
                }
                return go;
            }
            if (type == typeof(Texture2D))
            {
                return new Texture2D(1024, 1024) { name = name };
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(Load(name, type)); }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public AssetBundleRequest(Object asset) { this.asset = asset; }
        public Object asset { get; private set; }
    }
}
