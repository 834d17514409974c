// Stand-in for Unity's Resources and TextAsset (UnityEngine): text assets are the real files under
// <app folder>/Resources; prefabs are placeholder templates (one per path, named after its last part,
// in no scene: Instantiate makes active placeholder copies); other assets are blank, named objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".csv", ".xml", ".json", ".bytes" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = TextExtensions.Select(e => Path.Combine(Folder, path + e)).FirstOrDefault(File.Exists);
                if (file != null) return new TextAsset(File.ReadAllText(file)) { name = name };
                if (type == typeof(TextAsset)) return null;
            }
            bool prefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            string key = prefab ? path : type.FullName + ":" + path;
            // A path with nothing behind it still gives a placeholder prefab or a blank asset
            // here, never null, whereas Unity's Resources.Load returns null for such a path.
            if (!cache.TryGetValue(key, out Object o))
            {
                if (prefab)
                {
                    var go = new GameObject(name) { placeholder = true, asset = true };
                    Engine.roots.Remove(go);
                    if (Engine.prefabs.TryGetValue(name, out Action<GameObject> build)) build(go);
                    o = go;
                }
                else o = Engine.NewAsset(type, name);
                cache[key] = o;
            }
            return prefab && type != typeof(Object) && type != typeof(GameObject) ? ((GameObject)o).GetComponent(type) : o;
        }

        // The text assets of a folder (other asset types are not kept as files).
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Folder, path);
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Where(f => TextExtensions.Contains(Path.GetExtension(f)))
                .Select(f => (T)(Object)new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) })
                .ToArray();
        }
    }
}
