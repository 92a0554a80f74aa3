// Stand-in for the game's ranking server (CatRunRanking.php, CatRunBombRanking.php) and the network time service (time5a.pr).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    /// <summary>Serves both ranking boards (in memory) and the time on 127.0.0.1.</summary>
    public class Server
    {
        HttpListener listener;
        // board path -> ID -> (latest name, best score)
        readonly Dictionary<string, Dictionary<string, (string name, int score)>> boards = new()
        {
            ["/CatRunRanking.php"] = new(),
            ["/CatRunBombRanking.php"] = new(),
        };

        /// <summary>Starts listening; port 0 picks a free one. Returns the bound port.</summary>
        public int Start(int port)
        {
            if (port == 0)
            {
                var t = new TcpListener(IPAddress.Loopback, 0);
                t.Start();
                port = ((IPEndPoint)t.LocalEndpoint).Port;
                t.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
            return port;
        }

        public void Stop() { listener.Close(); }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                string body = null;
                string path = ctx.Request.Url.AbsolutePath;
                if (path == "/cgi-bin/gts/time5a.pr")
                    body = "0=" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                else if (ctx.Request.HttpMethod == "POST" && boards.TryGetValue(path, out var board))
                    body = Rank(board, new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
                ctx.Response.StatusCode = body == null ? 404 : 200;
                byte[] b = Encoding.UTF8.GetBytes(body ?? "");
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                ctx.Response.OutputStream.Write(b, 0, b.Length);
                ctx.Response.Close();
            }
        }

        // Keeps the ID's best score with its latest name; answers "name,score;...|rank" (top 10, rank from 0).
        static string Rank(Dictionary<string, (string name, int score)> board, string form)
        {
            var f = new Dictionary<string, string>();
            foreach (var p in form.Split('&').Select(p => p.Split('=', 2)))
                f[WebUtility.UrlDecode(p[0])] = p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "";
            string id = f.GetValueOrDefault("ID", "");
            // The game splits on these, so a name may not hold them.
            string name = new string(f.GetValueOrDefault("Name", "").Where(c => c != ',' && c != ';' && c != '|').ToArray());
            int.TryParse(f.GetValueOrDefault("Score", "0"), out int score);
            board[id] = (name, board.TryGetValue(id, out var old) ? Math.Max(old.score, score) : score);
            var order = board.OrderByDescending(e => e.Value.score).ToList();
            return string.Join(";", order.Take(10).Select(e => e.Value.name + "," + e.Value.score))
                + "|" + order.FindIndex(e => e.Key == id);
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--port");
            int port = new Server().Start(i >= 0 ? int.Parse(args[i + 1]) : 8080);
            Console.WriteLine("GameServer on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
