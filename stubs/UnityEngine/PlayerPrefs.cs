// Stand-in for Unity's PlayerPrefs: one escaped "type<TAB>key<TAB>value" file in persistentDataPath, written on each change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Unity also offers GetFloat, SetFloat and DeleteAll, which are missing here, even though Save
    /// and Load handle float entries.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> d = new Dictionary<string, object>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        public static int GetInt(string key, int defaultValue = 0) => d.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => d.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static bool HasKey(string key) => d.ContainsKey(key);
        public static void DeleteKey(string key) { if (d.Remove(key)) Save(); }

        /// <summary>
        /// Every change rewrites the whole file at once, whereas Unity keeps changes in memory and
        /// writes them only on Save or when the application quits.
        /// </summary>
        static void Set(string key, object v) { d[key] = v; Save(); }

        public static void Save()
        {
            if (string.IsNullOrEmpty(Application.persistentDataPath)) return;
            var sb = new StringBuilder();
            foreach (var kv in d)
            {
                var (t, v) = kv.Value switch
                {
                    int i => ("i", i.ToString(CultureInfo.InvariantCulture)),
                    float f => ("f", f.ToString("R", CultureInfo.InvariantCulture)),
                    _ => ("s", (string)kv.Value)
                };
                sb.Append(t).Append('\t').Append(Esc(kv.Key)).Append('\t').Append(Esc(v)).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath + ".tmp", sb.ToString());
            File.Move(FilePath + ".tmp", FilePath, true);
        }

        internal static void Load()
        {
            d.Clear();
            if (string.IsNullOrEmpty(Application.persistentDataPath) || !File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var p = line.Split('\t');
                if (p.Length != 3) continue;
                var v = Unesc(p[2]);
                d[Unesc(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                    : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : v;
            }
        }

        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unesc(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
