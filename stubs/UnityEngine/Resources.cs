// Stand-in for the engine: Resources read from <dataPath>/Resources; missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static Type TypeOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".txt": case ".json": case ".bytes": return typeof(TextAsset);
                case ".png": case ".jpg": return typeof(Texture2D);
                case ".mat": return typeof(Material);
                case ".prefab": return typeof(GameObject);
                case ".wav": case ".ogg": case ".mp3": return typeof(AudioClip);
                case ".ttf": return typeof(Font);
                case ".anim": return typeof(AnimationClip);
                default: return null;
            }
        }

        /// <summary>The files under the Resources folder whose path without extension is path (any case).</summary>
        static IEnumerable<string> Files(string path, bool directory)
        {
            string current = Path.Combine(Application.dataPath, "Resources");
            string[] parts = path.Replace('\\', '/').Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length - (directory ? 0 : 1); i++)
            {
                if (!Directory.Exists(current)) return new string[0];
                current = Directory.GetDirectories(current).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (current == null) return new string[0];
            }
            if (!Directory.Exists(current)) return new string[0];
            if (directory) return Directory.GetFiles(current).Where(f => TypeOf(f) != null).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal);
            string last = parts.Length == 0 ? "" : parts[parts.Length - 1];
            return Directory.GetFiles(current).Where(f => TypeOf(f) != null && string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase));
        }

        static Object FromFile(string file)
        {
            string key = file + "|" + File.GetLastWriteTimeUtc(file).Ticks;
            if (s_Cache.TryGetValue(key, out Object cached)) return cached;
            Type type = TypeOf(file);
            Object asset;
            // Only text files are read. Images load as blank 64x64 textures, a prefab as a
            // placeholder object, and sounds, fonts and other art as blank objects, where Unity
            // loads the real asset.
            if (type == typeof(TextAsset)) asset = new TextAsset(File.ReadAllBytes(file));
            else if (type == typeof(GameObject)) asset = Runtime.NewPlaceholder(Path.GetFileNameWithoutExtension(file), true);
            else asset = Blank(type, null);
            asset.name = Path.GetFileNameWithoutExtension(file);
            s_Cache[key] = asset;
            return asset;
        }

        /// <summary>A blank object of the type asked for (a placeholder GameObject for GameObject).</summary>
        internal static Object Blank(Type type, string name)
        {
            Object o = type == typeof(GameObject) ? Runtime.NewPlaceholder(name ?? "", true)
                : type == typeof(Texture2D) || type == typeof(Texture) ? new Texture2D(64, 64)
                : type == typeof(Material) ? new Material { mainTexture = new Texture2D(64, 64) }
                : type == typeof(ScriptableObject) || type.IsSubclassOf(typeof(ScriptableObject)) ? ScriptableObject.CreateInstance(type)
                : (Object)Activator.CreateInstance(type, true);
            o.name = name ?? "";
            return o;
        }

        public static Object Load(string path) { return Load(path, null); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            // A prefab that the player lays out stands for the prefab file (null is kept where it gives none).
            string prefabKey = "prefab|" + path.ToLowerInvariant();
            if (type == null || type == typeof(GameObject))
            {
                if (!s_Cache.TryGetValue(prefabKey, out Object laid)) s_Cache[prefabKey] = laid = Runtime.PrefabLayout?.Invoke(path);
                if (laid != null) return laid;
            }
            string file = Files(path, false).FirstOrDefault(f => type == null || type.IsAssignableFrom(TypeOf(f)));
            if (file != null) return FromFile(file);
            // Missing data is not art: in a folder of data files, a text or untyped load of a name it doesn't hold gives null.
            string folder = path.Replace('\\', '/');
            folder = folder.Substring(0, Math.Max(0, folder.LastIndexOf('/')));
            if ((type == null || type == typeof(TextAsset)) && Files(folder, true).Any(f => TypeOf(f) == typeof(TextAsset))) return null;
            // Unity gives null for any path with no asset. Here only the data-folder case above
            // does; every other miss returns one cached blank per path and type, a texture when no
            // type is given.
            string key = "blank|" + path.ToLowerInvariant() + "|" + (type ?? typeof(Texture2D)).FullName;
            if (!s_Cache.TryGetValue(key, out Object blank)) s_Cache[key] = blank = Blank(type ?? typeof(Texture2D), Path.GetFileName(path));
            return blank;
        }

        public static Object[] LoadAll(string path) { return Files(path, true).Select(FromFile).ToArray(); }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            T[] found = Files(path, true).Where(f => typeof(T).IsAssignableFrom(TypeOf(f))).Select(FromFile).Cast<T>().ToArray();
            // If no texture is found, this returns a one-item array holding the blank texture from
            // Load, where Unity returns an empty array.
            return found.Length > 0 || typeof(T) != typeof(Texture2D) ? found : new[] { (T)Load(path, typeof(T)) };
        }

    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this(new byte[0]) { }
        internal TextAsset(byte[] bytes) { this.m_Bytes = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(this.m_Bytes).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return this.m_Bytes; } }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
}
