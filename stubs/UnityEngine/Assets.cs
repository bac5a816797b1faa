// Stand-in for the Unity engine's assets and storage: PlayerPrefs, Resources (with blank placeholder prefabs),
// TextAsset, AudioClip, AudioSource, WWW, AssetBundle (not Unity's code; written from the game's calls).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    // A key/value store kept in <Folder>/playerprefs.json, written on every set.
    public static class PlayerPrefs
    {
        static string folder;
        static Dictionary<string, string> data;

        public static string Folder
        {
            get
            {
                if (folder == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
                    Folder = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), ".prefs") : env;
                }
                return folder;
            }
            set
            {
                folder = value;
                string f = Path.Combine(folder, "playerprefs.json");
                data = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : new Dictionary<string, string>();
            }
        }

        static Dictionary<string, string> D { get { if (data == null) _ = Folder; return data; } }
        static string Get(string key, char type) { string v; return D.TryGetValue(key, out v) && v[0] == type ? v.Substring(2) : null; }
        /// <summary>
        /// Every set rewrites the JSON file at once, unlike Unity, which writes PlayerPrefs to disk
        /// only on PlayerPrefs.Save or when the application quits.
        /// </summary>
        static void Set(string key, char type, string value) { D[key] = type + ":" + value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString()); }
        public static void SetString(string key, string value) { Set(key, 's', value); }
        static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "playerprefs.json"), JsonSerializer.Serialize(D));
        }
    }

    public class TextAsset : Object
    {
        byte[] bytes;
        internal TextAsset(byte[] data) { bytes = data; }
        public string text { get { return new StreamReader(new MemoryStream(bytes), Encoding.UTF8).ReadToEnd(); } }
    }

    // No sound: a clip only has a name and a length.
    public class AudioClip : Object
    {
        public float length;
    }

    public enum AudioRolloffMode { Linear }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute, loop, isPlaying;
        public AudioRolloffMode rolloffMode;
        /// <summary>
        /// Only the flag is set and nothing plays. isPlaying stays true after the clip's length has
        /// passed, unlike Unity, where it turns false once playback ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    // Reads the output folder's Resources/: text files as TextAsset, prefabs as blank placeholders, audio as empty clips.
    public static class Resources
    {
        static Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
        internal static readonly string[] textExt = { ".csv", ".txt", ".json", ".bytes", ".xml" };

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object o;
            if (cache.TryGetValue(key, out o) && o) return o;
            string file = textExt.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
            string lower = path.ToLowerInvariant();
            if (type == typeof(Object))
                type = file != null ? typeof(TextAsset) : lower.Contains("sound") || lower.Contains("music") || lower.Contains("audio") ? typeof(AudioClip) : typeof(GameObject);
            // A prefab request, or an untyped path that has no text file and does not look like
            // audio, yields a blank placeholder even when no asset exists. Unity's Resources.Load
            // gives null for a missing asset.
            if (type == typeof(GameObject)) o = Placeholders.Build(path, Path.GetFileName(path));
            else if (type == typeof(TextAsset)) o = file == null ? null : new TextAsset(File.ReadAllBytes(file));
            else if (!type.IsAbstract && typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type))
                o = (Object)Activator.CreateInstance(type, true);
            if (o == null) return null;
            o.name = Path.GetFileName(path);
            return cache[key] = o;
        }
        public static void UnloadAsset(Object asset)
        {
            foreach (var k in cache.Where(p => ReferenceEquals(p.Value, asset)).Select(p => p.Key).ToList()) cache.Remove(k);
        }
        /// <summary>
        /// No asset is freed and the cache keeps its entries, unlike Unity, which unloads assets
        /// that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
        internal static void Clear() { cache.Clear(); }
    }

    // Blank prefabs: marked objects where lookups make what is missing; optional values from
    // Resources/<path>.prefab.json = { "<child path>": { "<Component>": { "<field>": value }, "GameObject": { "active": false } } }.
    // Child paths in values are relative to the prefab's root.
    internal static class Placeholders
    {
        static HashSet<Type> filling = new HashSet<Type>();
        static Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Build(string path, string name)
        {
            GameObject root = new GameObject(name) { ph = true, asset = true };
            string file = path == null ? null : Path.Combine(Resources.Root, path + ".prefab.json");
            if (file != null && File.Exists(file))
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                    foreach (JsonProperty child in doc.RootElement.EnumerateObject())
                    {
                        GameObject g = root.transform.Find(child.Name).gameObject;
                        foreach (JsonProperty comp in child.Value.EnumerateObject())
                        {
                            if (comp.Name == "GameObject")
                            {
                                g.self = comp.Value.GetProperty("active").GetBoolean();
                                continue;
                            }
                            Component c = g.GetComponent(FindType(comp.Name));
                            foreach (JsonProperty f in comp.Value.EnumerateObject()) Set(c, f.Name, f.Value, root);
                        }
                    }
            return root;
        }

        // Each null public GameObject/Component field (not [NonSerialized], which a prefab never holds) gets a child
        // named after the field carrying that component.
        internal static void Fill(Component c)
        {
            Type t = c.GetType();
            if (!filling.Add(t)) return;
            try
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    Type ft = f.FieldType;
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || f.GetValue(c) != null || (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))) continue;
                    GameObject child = c.transform.Find(f.Name).gameObject;
                    f.SetValue(c, ft == typeof(GameObject) ? child : (object)child.GetComponent(ft));
                }
            }
            finally { filling.Remove(t); }
        }

        internal static Type FindType(string name)
        {
            Type t;
            if (types.TryGetValue(name, out t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a.GetName().Name == "Game" ? 0 : 1))
            {
                Type[] all;
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                t = all.FirstOrDefault(x => (x.FullName == name || x.Name == name) && typeof(Component).IsAssignableFrom(x));
                if (t != null) break;
            }
            if (t == null) throw new ArgumentException("No component type " + name);
            return types[name] = t;
        }

        static void Set(object target, string name, JsonElement v, GameObject root)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(name, all);
                if (f != null) { f.SetValue(target, Convert(v, f.FieldType, root, target)); return; }
            }
            throw new ArgumentException("No member " + name + " on " + target.GetType().Name);
        }

        static object Convert(JsonElement v, Type t, GameObject root, object self)
        {
            if (t == typeof(string)) return v.GetString();
            if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t);
            if (t == typeof(Color))
            {
                float[] n = v.EnumerateArray().Select(e => e.GetSingle()).ToArray();
                return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
            }
            if (t == typeof(GameObject)) return root.transform.Find(v.GetString()).gameObject;
            if (typeof(Component).IsAssignableFrom(t)) return root.transform.Find(v.GetString()).gameObject.GetComponent(t);
            if (t == typeof(EventDelegate))
            {
                JsonElement target, comp;
                GameObject g = v.TryGetProperty("target", out target) ? root.transform.Find(target.GetString()).gameObject : ((Component)self).gameObject;
                Type ct = v.TryGetProperty("component", out comp) ? FindType(comp.GetString()) : self.GetType();
                return new EventDelegate((MonoBehaviour)g.GetComponent(ct), v.GetProperty("method").GetString());
            }
            // An array or a List<>.
            Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            object[] items = v.EnumerateArray().Select(e => Convert(e, et, root, self)).ToArray();
            IList list = t.IsArray ? (IList)Array.CreateInstance(et, items.Length) : (IList)Activator.CreateInstance(t);
            for (int i = 0; i < items.Length; i++) if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
            return list;
        }
    }

    // http/https load on a background task; file:// and jar:file://archive!/entry load at once.
    // A failed load ends with no data.
    public class WWW
    {
        static readonly HttpClient http = new HttpClient();
        volatile bool done;
        byte[] data;
        AssetBundle bundle;

        public WWW(string url)
        {
            if (url.StartsWith("http://") || url.StartsWith("https://"))
                Task.Run(async () =>
                {
                    try { data = await http.GetByteArrayAsync(url); } catch (Exception e) { error = e.Message; }
                    done = true;
                });
            else
            {
                // Local and jar URLs are read synchronously, so isDone is already true when the
                // constructor returns, while Unity's WWW finishes these loads over later frames.
                try { data = Read(url); } catch (Exception e) { error = e.Message; }
                done = true;
            }
        }

        static byte[] Read(string url)
        {
            if (url.StartsWith("jar:"))
            {
                string s = url.Substring(4);
                int i = s.IndexOf('!');
                using (ZipArchive zip = ZipFile.OpenRead(new Uri(s.Substring(0, i)).LocalPath))
                {
                    ZipArchiveEntry e = zip.GetEntry(s.Substring(i + 1).TrimStart('/'));
                    if (e == null) throw new FileNotFoundException(url);
                    using (Stream st = e.Open()) { MemoryStream m = new MemoryStream(); st.CopyTo(m); return m.ToArray(); }
                }
            }
            return File.ReadAllBytes(url.StartsWith("file:") ? new Uri(url).LocalPath : url);
        }

        public bool isDone { get { return done; } }
        public string error { get; private set; }
        public void Dispose() { data = null; }
        public byte[] bytes { get { return done ? data : null; } }
        public string text { get { return done && data != null ? new TextAsset(data).text : ""; } }
        public AssetBundle assetBundle { get { return bundle ?? (bundle = done && data != null ? new AssetBundle(data) : null); } }
    }

    // A zip of named assets: text entries load as TextAsset, others as a blank placeholder prefab.
    public class AssetBundle : Object
    {
        Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();

        internal AssetBundle(byte[] zip)
        {
            // The bytes must be a zip archive, or ZipArchive throws. Unity asset bundles use
            // Unity's own binary format, which this cannot read.
            using (ZipArchive z = new ZipArchive(new MemoryStream(zip)))
                foreach (ZipArchiveEntry e in z.Entries)
                {
                    if (e.FullName.EndsWith("/")) continue;
                    using (Stream st = e.Open()) { MemoryStream m = new MemoryStream(); st.CopyTo(m); entries[e.FullName] = m.ToArray(); }
                }
        }

        public Object Load(string name, Type type)
        {
            string key = entries.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Path.GetFileNameWithoutExtension(k), name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Path.ChangeExtension(k, null), name, StringComparison.OrdinalIgnoreCase));
            if (key == null) return null;
            Object o;
            if (type == typeof(AudioClip)) o = new AudioClip();
            else if (type == typeof(TextAsset) || Resources.textExt.Contains(Path.GetExtension(key).ToLowerInvariant())) o = new TextAsset(entries[key]);
            else o = Placeholders.Build(null, name);
            o.name = name;
            return o;
        }
    }
}
