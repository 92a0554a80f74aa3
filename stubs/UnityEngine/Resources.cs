// Stand-in for Unity's Resources and TextAsset: registered assets (prefabs) and text files under Resources/.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // A GameObject registered here is a prefab: it and its hierarchy never run.
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
            if (asset is GameObject g) g.MakePrefab();
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        static Object Load(string path, Type t)
        {
            if (assets.TryGetValue(path, out var a) && t.IsInstanceOfType(a)) return a;
            var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return t.IsAssignableFrom(typeof(TextAsset)) && File.Exists(f) ? new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) } : null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
}
