// Stand-in for Unity's WWW, Caching and AssetBundle: real HTTP in the background; a bundle's bytes are its asset names, one a line.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly string url;
        volatile bool done;
        byte[] data;
        string failure;
        AssetBundle bundle;

        public WWW(string url) : this(url, -1)
        {
        }

        WWW(string url, int cacheVersion)
        {
            this.url = url;
            Task.Run(() => Fetch(cacheVersion));
        }

        async Task Fetch(int cacheVersion)
        {
            try {
                using (HttpResponseMessage response = await client.GetAsync(url)) {
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    } else if (cacheVersion >= 0) {
                        Caching.Add(url, cacheVersion);
                    }
                }
            } catch (Exception e) {
                failure = e.Message;
            }
            done = true;
        }

        public bool isDone
        {
            get { return done; }
        }

        /// <summary>Null on success.</summary>
        public string error
        {
            get { return done ? failure : null; }
        }

        public byte[] bytes
        {
            get { return done && data != null ? data : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public AssetBundle assetBundle
        {
            get {
                if (bundle == null && done && failure == null) {
                    bundle = new AssetBundle(text);
                }
                return bundle;
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url, version);
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }

        /// <summary>
        /// The body is empty in this stub, so disposing neither stops the background request nor
        /// releases its data, unlike Unity, where Dispose aborts a download that is still running.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public static class Caching
    {
        static readonly HashSet<string> cached = new HashSet<string>();

        /// <summary>
        /// This stub always reports true, whereas Unity reports false until its cache is ready for
        /// use.
        /// </summary>
        public static bool ready
        {
            get { return true; }
        }

        internal static void Add(string url, int version)
        {
            lock (cached) {
                cached.Add(version + " " + url);
            }
        }

        public static bool IsVersionCached(string url, int version)
        {
            lock (cached) {
                return cached.Contains(version + " " + url);
            }
        }

        public static bool CleanCache()
        {
            lock (cached) {
                cached.Clear();
            }
            return true;
        }
    }

    public class AssetBundle : Object
    {
        readonly List<string> names = new List<string>();
        readonly List<GameObject> loaded = new List<GameObject>();

        internal AssetBundle(string content)
        {
            foreach (string line in content.Split('\n')) {
                if (line.Trim().Length > 0) {
                    names.Add(line.Trim());
                }
            }
        }

        /// <summary>A prefab of that name, or null when the bundle does not list it.</summary>
        public Object LoadAsset(string name)
        {
            if (destroyed || !names.Contains(name)) {
                return null;
            }
            GameObject prefab = Engine.Prefab(name);
            loaded.Add(prefab);
            return prefab;
        }

        public Object mainAsset
        {
            get { return names.Count == 0 ? null : LoadAsset(names[0]); }
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) {
                foreach (GameObject prefab in loaded) {
                    Engine.DestroyNow(prefab);
                }
            }
            loaded.Clear();
            destroyed = true;
        }
    }
}
