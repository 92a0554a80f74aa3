// Stand-in for the phone and Unity's player: the commands that touch the screen, press keys and read it back as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Commands
    {
        /// <summary>
        /// This is the centre of the stub's fixed 1080 x 1920 screen, whereas a real phone reports
        /// its own resolution.
        /// </summary>
        static readonly Vector2 Centre = new Vector2(540, 960);

        // True once the game has quit (a quit command, or the game asked for it).
        public static bool Done { get; private set; }

        // A fresh scene on the data folder, talking to the game server at `server`.
        public static void Start(string dataDir, string server)
        {
            if (!server.EndsWith("/")) server += "/";
            Host.Reset(AppContext.BaseDirectory.TrimEnd('/'), dataDir);
            ConfigMgr.rankUrl = server + "CatRunRanking.php";
            ConfigMgr.bombRankUrl = server + "CatRunBombRanking.php";
            ConfigMgr.timeUrl = server + "cgi-bin/gts/time5a.pr";
            Done = false;
            MainScene.Load();
        }

        // wait S | click NAME [N] | swipe left|right|up|down | tap X Y | key escape | type NAME TEXT | show | quit
        public static string Execute(string line)
        {
            string[] a = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string r = "";
            switch (a.Length == 0 ? "" : a[0])
            {
                case "": break;
                case "wait": Host.Run(Num(a[1])); break;
                case "click":
                    if (Host.Click(a[1], Roots(), a.Length > 2 ? (int)Num(a[2]) : 0)) Frames(1);
                    else r = "no " + a[1];
                    break;
                case "swipe":
                    Vector2 d = a[1] == "left" ? Vector2.left : a[1] == "right" ? Vector2.right : a[1] == "up" ? Vector2.up : Vector2.down;
                    Host.Swipe(Centre, Centre + d * 300);
                    Frames(4);
                    break;
                case "tap": Host.Tap(new Vector2(Num(a[1]), Num(a[2]))); Frames(2); break;
                case "key": Host.KeyDown(KeyCode.Escape); Frames(1); break;
                case "type": r = Type(a[1], a.Length > 2 ? a[2] : ""); break;
                case "show": r = Show(); break;
                case "quit": Quit(); break;
                default: r = "unknown command " + a[0]; break;
            }
            if (!Done && Host.QuitRequested) Quit();
            return r;
        }

        static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static void Frames(int n)
        {
            for (int i = 0; i < n && !Host.QuitRequested; i++) Host.Frame();
        }

        static void Quit()
        {
            Host.Quit();
            Done = true;
        }

        // UiMgr's own windows first, then the pages from the topmost down.
        static List<Transform> Roots()
        {
            var l = new List<Transform>();
            UiMgr u = UiMgr.Me;
            if (!u) return l;
            l.Add(u.startupObj.transform);
            l.Add(u.exitDialog.transform);
            l.Add(u.buyDialog.transform);
            for (int i = u.mountTm.childCount - 1; i >= 0; i--) l.Add(u.mountTm.GetChild(i));
            return l;
        }

        static string Type(string name, string text)
        {
            foreach (Transform r in Roots())
                foreach (InputField f in r.GetComponentsInChildren<InputField>())
                    if (f.name == name)
                    {
                        f.text = text;
                        f.onEndEdit.Invoke(text);
                        return "";
                    }
            return "no " + name;
        }

        static string Plain(string name) { return name.Replace("(Clone)", ""); }

        // Pages, each window's texts and controls, then what the main camera sees, nearest first.
        static string Show()
        {
            var s = new StringBuilder();
            UiMgr u = UiMgr.Me;
            if (u)
            {
                List<Transform> pages = Roots().Skip(3).Where(t => t.GetComponent<Page>()).ToList();
                s.AppendLine("pages: " + string.Join(", ", pages.Select(t => Plain(t.name))));
                if (u.loadingObj.activeInHierarchy)
                    s.AppendLine("loading " + Mathf.RoundToInt(u.loadingImage.anchorMax.x * 100) + "%");
                foreach (GameObject w in new[] { u.startupObj, u.exitDialog, u.buyDialog, u.GetItemWnd, u.WaitObj })
                    if (w.activeInHierarchy) Window(s, w.transform);
                foreach (Transform p in pages) Window(s, p);
            }
            Camera cam = Camera.main;
            if (cam)
            {
                s.AppendLine("== view");
                var seen = new List<(float z, string text)>();
                foreach (Renderer r in Renderers())
                {
                    Vector3 p = cam.WorldToScreenPoint(r.transform.position);
                    if (!r.enabled || p.z <= 0 || p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height) continue;
                    SpriteRenderer sr = r as SpriteRenderer;
                    string what = Plain(r.name) + (sr && sr.sprite && sr.sprite.name != r.name ? " (" + sr.sprite.name + ")" : "");
                    seen.Add((p.z, "  " + what + " " + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y)));
                }
                foreach (var v in seen.OrderBy(v => v.z)) s.AppendLine(v.text);
            }
            return s.ToString().TrimEnd();
        }

        static void Window(StringBuilder s, Transform root)
        {
            s.AppendLine("== " + Plain(root.name));
            Walk(s, root);
        }

        static void Walk(StringBuilder s, Transform t)
        {
            GameObject g = t.gameObject;
            if (!g.activeInHierarchy || g.GetComponent<CanvasGroup>() is CanvasGroup cg && cg.alpha == 0) return;
            CanvasRenderer cr = g.GetComponent<CanvasRenderer>();
            if (g.GetComponent<Text>() is Text x && x.enabled && !(cr && cr.GetAlpha() == 0)) s.AppendLine("  " + g.name + ": " + x.text);
            if (g.GetComponent<InputField>() is InputField f) s.AppendLine("  " + g.name + ": " + f.text);
            if (g.GetComponent<Image>() is Image im && im.enabled && im.sprite && !g.GetComponent<Selectable>()) s.AppendLine("  " + g.name + (im.sprite.name == g.name ? "" : " (" + im.sprite.name + ")"));
            if (g.GetComponent<Button>() is Button b) s.AppendLine("  [" + Plain(g.name) + "]" + (b.interactable ? "" : " (off)"));
            if (g.GetComponent<Toggle>() is Toggle o) s.AppendLine("  [" + g.name + "] " + (o.isOn ? "on" : "off") + (o.interactable ? "" : " (off)"));
            for (int i = 0; i < t.childCount; i++) Walk(s, t.GetChild(i));
        }

        // Every live object's renderers (the engine keeps that list to itself).
        static IEnumerable<Renderer> Renderers()
        {
            var all = (IEnumerable<GameObject>)typeof(GameObject).GetProperty("AllLive", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return all.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Renderer>());
        }
    }
}
