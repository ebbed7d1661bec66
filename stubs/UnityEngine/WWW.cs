// Stand-in for UnityEngine: WWW downloads (http(s) sent to $WWW_SERVER, file:// read locally),
// forms, zip asset bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
    /// <summary>
    /// A download; yield it to wait until it is done. http(s) goes to $WWW_SERVER/host/path.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();

        readonly Task m_Task;
        byte[] m_Bytes = Array.Empty<byte>();
        string m_Error;
        volatile bool m_Done;
        AssetBundle m_Bundle;
        bool m_BundleRead;

        public WWW(string url) : this(url, (byte[])null) { }

        public WWW(string url, WWWForm form) : this(url, form.data) { }

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            string server = Environment.GetEnvironmentVariable("WWW_SERVER");
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring(url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? 7 : 5);
                if (File.Exists(path))
                    m_Bytes = File.ReadAllBytes(path);
                else
                    m_Error = "Couldn't open file " + path;
            }
            else if (string.IsNullOrEmpty(server))
                m_Error = "Cannot resolve destination host";
            else
            {
                string target = server.TrimEnd('/') + "/" + url.Substring(url.IndexOf("://", StringComparison.Ordinal) + 3);
                m_Task = Task.Run(() => Send(target, postData));
                return;
            }
            m_Done = true;
        }

        async Task Send(string target, byte[] postData)
        {
            try
            {
                var content = postData == null ? null : new ByteArrayContent(postData);
                content?.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                using HttpResponseMessage r = content == null ? await s_Client.GetAsync(target) : await s_Client.PostAsync(target, content);
                m_Bytes = await r.Content.ReadAsByteArrayAsync();
                if ((int)r.StatusCode >= 400)
                    m_Error = (int)r.StatusCode + " " + (r.ReasonPhrase ?? r.StatusCode.ToString());
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            m_Done = true;
        }

        /// <summary>
        /// The version is ignored and nothing is cached, so each call starts a fresh request; Unity
        /// reuses a cached bundle of the same version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s);

        public string url { get; }
        public bool isDone => m_Done;
        /// <summary>
        /// Progress jumps from 0 to 1 when the request ends, with none of the intermediate values
        /// that Unity reports during a download.
        /// </summary>
        public float progress => m_Done ? 1f : 0f;
        public override bool keepWaiting => !m_Done;
        public string error { get { Wait(); return m_Error; } }
        public byte[] bytes { get { Wait(); return m_Bytes; } }
        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D texture { get { var tex = new Texture2D(2, 2); tex.LoadImage(bytes); return tex; } }

        public AudioClip audioClip => GetAudioClip();

        public AssetBundle assetBundle
        {
            get
            {
                if (!m_BundleRead)
                {
                    m_BundleRead = true;
                    try
                    {
                        m_Bundle = new AssetBundle(bytes);
                    }
                    catch (InvalidDataException)
                    {
                        Debug.LogError("Not a valid AssetBundle: " + url);
                    }
                }
                return m_Bundle;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);

        /// <summary>
        /// Only a named, empty clip comes back; the downloaded bytes are not decoded into audio as
        /// they are in Unity.
        /// </summary>
        public AudioClip GetAudioClip()
        {
            Wait();
            return new AudioClip { name = FileName() };
        }

        /// <summary>
        /// Likewise, the movie texture carries only a name, not the downloaded video.
        /// </summary>
        public MovieTexture GetMovieTexture()
        {
            Wait();
            return new MovieTexture { name = FileName() };
        }

        /// <summary>
        /// Disposing does nothing here, whereas Unity's WWW aborts the request and frees its data.
        /// </summary>
        public void Dispose() { }

        void Wait() => m_Task?.Wait();

        string FileName() => Path.GetFileNameWithoutExtension(url.Split('?')[0]);
    }

    /// <summary>Form fields sent url-encoded by a POST.</summary>
    public class WWWForm
    {
        readonly StringBuilder m_Data = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_Data.Length > 0)
                m_Data.Append('&');
            m_Data.Append(HttpUtility.UrlEncode(fieldName)).Append('=').Append(HttpUtility.UrlEncode(value));
        }

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));

        public byte[] data => Encoding.UTF8.GetBytes(m_Data.ToString());
    }

    /// <summary>
    /// A zip of assets: .xml/.txt/.json entries load as TextAssets, others as inactive GameObjects.
    /// </summary>
    public class AssetBundle : Object
    {
        readonly List<KeyValuePair<string, byte[]>> m_Entries = new List<KeyValuePair<string, byte[]>>();
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        internal AssetBundle(byte[] zip)
        {
            using var archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read);
            foreach (ZipArchiveEntry e in archive.Entries)
            {
                if (e.FullName.EndsWith("/"))
                    continue;
                var ms = new MemoryStream();
                using (Stream s = e.Open())
                    s.CopyTo(ms);
                m_Entries.Add(new KeyValuePair<string, byte[]>(e.FullName, ms.ToArray()));
            }
        }

        public string[] GetAllAssetNames() => m_Entries.ConvertAll(e => e.Key).ToArray();

        public Object LoadAsset(string name)
        {
            if (m_Loaded.TryGetValue(name, out Object asset) && asset != null)
                return asset;
            foreach (KeyValuePair<string, byte[]> e in m_Entries)
            {
                string file = Path.GetFileNameWithoutExtension(e.Key);
                if (e.Key != name && !string.Equals(file, name, StringComparison.OrdinalIgnoreCase))
                    continue;
                string ext = Path.GetExtension(e.Key).ToLowerInvariant();
                if (ext == ".xml" || ext == ".txt" || ext == ".json")
                    asset = new TextAsset(e.Value) { name = file };
                else
                {
                    var go = new GameObject(file);
                    go.SetActive(false);
                    asset = go;
                }
                return m_Loaded[name] = asset;
            }
            return null;
        }

        public AssetBundleRequest LoadAssetAsync(string name) => new AssetBundleRequest(LoadAsset(name));
    }

    /// <summary>A finished asset load.</summary>
    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
        }

        public Object asset { get; }
    }
}
