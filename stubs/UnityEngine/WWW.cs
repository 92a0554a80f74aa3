// Stand-in for Unity's WWW, WWWForm and SystemInfo: HTTP GET/POST on a background task, file:// and jar:file:// reads, a device id kept in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW
    {
        static readonly HttpClient http = new HttpClient(new SocketsHttpHandler { UseProxy = false });
        volatile bool done;
        Task task;
        string err;
        byte[] data;

        public string url { get; }

        public WWW(string url) : this(url, null) { }

        // GET, or POST of the form's fields url-encoded. file://P reads P, jar:file://A!/B reads A/B.
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            if (url.StartsWith("file://") || url.StartsWith("jar:file://"))
            {
                try
                {
                    string p = url.Substring(url.IndexOf("file://") + 7);
                    int i = p.IndexOf("!/");
                    if (i >= 0) p = Path.Combine(p.Substring(0, i), p.Substring(i + 2));
                    data = File.ReadAllBytes(p);
                }
                catch (Exception e) { err = e.Message; }
                done = true;
                return;
            }
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                err = "Cannot resolve destination host";
                done = true;
                return;
            }
            task = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage res = form == null ? await http.GetAsync(url) : await http.PostAsync(url, new FormUrlEncodedContent(form.fields)))
                    {
                        data = await res.Content.ReadAsByteArrayAsync();
                        if ((int)res.StatusCode >= 400) err = (int)res.StatusCode + " " + res.ReasonPhrase;
                    }
                }
                catch (Exception e) { err = e.Message; }
                done = true;
            });
        }

        // Frames run faster than real time here, so asking waits for the answer (10 s at most).
        public bool isDone { get { if (!done && task != null) task.Wait(10000); return done; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
    }

    public static class SystemInfo
    {
        // A GUID made on first use and kept in the persistent data folder.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string dir = Application.persistentDataPath, f = Path.Combine(dir, "deviceUniqueIdentifier");
                if (File.Exists(f)) return File.ReadAllText(f).Trim();
                string id = Guid.NewGuid().ToString("N");
                if (dir != "") Directory.CreateDirectory(dir);
                File.WriteAllText(f, id);
                return id;
            }
        }
    }
}
