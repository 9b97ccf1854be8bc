using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// One run of the game (or of a test bench): the data folder, the log, the game-server stand-in, the scene and
    /// the typed commands. The tests drive the game through the same class.
    /// </summary>
    public sealed class Session
    {
        public string Title { get; private set; }
        private StreamWriter _log;

        /// <summary>
        /// Starts the server and builds the scene. The data folder is the setting GAME_DATA (default ./gamedata); each
        /// Facebook user (setting FACEBOOK_USER) keeps his own PlayerPrefs there, the server and the social graph are
        /// shared, so that two runs logged in as two friends meet.
        /// </summary>
        public static Session Start(string bench, string dataFolder = null)
        {
            Session s = new Session();
            string root = Path.GetFullPath(dataFolder ?? Environment.GetEnvironmentVariable("GAME_DATA") ?? "gamedata");
            Directory.CreateDirectory(root);
            PlayerLoop.Reset();
            Pool.ClearAllPools();
            GoogleIABManager.Reset();
            Prime31.SocialGraph.FilePath = Path.Combine(root, "facebook-graph.json");
            Application.persistentDataPath = Path.Combine(root, "player-" + Prime31.SocialGraph.UserId);
            Directory.CreateDirectory(Application.persistentDataPath);
            WWW.serverOverride = GameServer.GameServerHost.BaseUrl ?? GameServer.GameServerHost.Start(Path.Combine(root, "gameserver.json"));
            s._log = new StreamWriter(Path.Combine(root, "game.log"), true);
            Debug.output = s._log;
            try
            {
                s.Title = bench == null ? Scene.Build() : Benches.Build(bench);
            }
            catch (ArgumentException)
            {
                s.Stop();
                throw;
            }
            PlayerLoop.Run(1f);
            return s;
        }

        public void Stop()
        {
            PlayerLoop.Reset();
            Debug.output = TextWriter.Null;
            _log.Dispose();
        }

        /// <summary>Runs one typed command and returns what it prints.</summary>
        public string Execute(string line)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return "";
            }
            string arg = words.Length > 1 ? words[1].Trim() : "";
            float x, y, seconds;
            int fingers;
            string[] xy = arg.Split(' ');
            int errors = Debug.exceptions.Count;
            string result = "";
            switch (words[0])
            {
                case "tap":
                    if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                        && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                    {
                        result = UICamera.Tap(new Vector2(x, y)) ? "" : "nothing to tap there\n";
                    }
                    else
                    {
                        GameObject target = PlayerLoop.ActiveObjects().FirstOrDefault(g => g.name == arg && g.GetComponent<Collider>() != null && g.GetComponent<Collider>().enabled);
                        if (target == null)
                        {
                            return "nothing named '" + arg + "' can be tapped now\n";
                        }
                        UICamera.Tap(target);
                    }
                    PlayerLoop.Frame();
                    break;
                case "gui":
                    string button = GUI.shown.Where(b => b.StartsWith("[button] ")).Select(b => b.Substring(9)).FirstOrDefault(b => b.Trim() == arg);
                    if (button == null)
                    {
                        return "no button '" + arg + "' on the screen\n";
                    }
                    GUI.Click(button);
                    PlayerLoop.Frame();
                    PlayerLoop.Frame();
                    break;
                case "touch":
                    if (!int.TryParse(arg, out fingers) || fingers < 1)
                    {
                        return "touch takes a number of fingers\n";
                    }
                    Input.Touch(fingers);
                    PlayerLoop.Frame();
                    PlayerLoop.Frame();
                    break;
                case "wait":
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
                    {
                        return "wait takes a number of seconds\n";
                    }
                    PlayerLoop.Run(seconds);
                    break;
                case "show":
                    return Show();
                default:
                    return "unknown command '" + words[0] + "'\n";
            }
            return result + string.Concat(Debug.exceptions.Skip(errors)
                .Select(e => e.GetType().Name + ": " + e.Message + " (" + e.StackTrace?.Split('\n')[0].Trim() + ")")
                .GroupBy(e => e).Select(g => "error" + (g.Count() > 1 ? " x" + g.Count() : "") + ": " + g.Key + "\n"));
        }

        /// <summary>
        /// The renderer's stand-in: each active screen (a ScreenBase, or a root object) with what it shows on the screen —
        /// the text of visible labels, the visible sprites and textures, the objects a tap reaches — then the IMGUI
        /// buttons and labels.
        /// </summary>
        public string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in PlayerLoop.ActiveObjects().Where(g => g.transform.parent == null))
            {
                Describe(root.transform, sb);
            }
            if (GUI.shown.Count > 0)
            {
                sb.AppendLine("== IMGUI ==");
                foreach (string item in GUI.shown)
                {
                    sb.AppendLine("  " + item);
                }
            }
            return sb.ToString();
        }

        // Appends the screen's header and lines when it shows anything; a screen inside it gets its own header.
        private static void Describe(Transform screen, StringBuilder sb)
        {
            StringBuilder lines = new StringBuilder();
            List<Transform> inner = new List<Transform>();
            Collect(screen, screen, lines, inner);
            if (lines.Length > 0)
            {
                sb.AppendLine("== " + screen.name + " ==").Append(lines);
            }
            foreach (Transform t in inner)
            {
                Describe(t, sb);
            }
        }

        private static void Collect(Transform t, Transform screen, StringBuilder lines, List<Transform> inner)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            if (t != screen && t.GetComponent<ScreenBase>() != null)
            {
                inner.Add(t);
                return;
            }
            // A button's line carries what its own children show (its background and caption); one that a tap can't
            // reach now (its collider is off) is named in brackets.
            List<string> items = new List<string>();
            if (Button(t))
            {
                items.Add(Tappable(t) ? "<tap " + t.name + ">" : "(" + t.name + ")");
            }
            Items(t, items, Button(t));
            if (items.Count > 0)
            {
                lines.AppendLine("  " + string.Join(" ", items));
            }
            foreach (Transform child in t)
            {
                if (!Button(t) || Button(child) || child.GetComponent<ScreenBase>() != null)
                {
                    Collect(child, screen, lines, inner);
                }
            }
        }

        private static bool Button(Transform t)
        {
            return t.GetComponent<Collider>() != null && t.GetComponents<MonoBehaviour>().Any(m => PlayerLoop.HasMessage(m, "OnClick") || PlayerLoop.HasMessage(m, "OnPress"));
        }

        private static bool Tappable(Transform t)
        {
            return Button(t) && t.GetComponent<Collider>().enabled;
        }

        // What the object shows where it is on the screen: visible labels, sprites and textures (and, for a tappable
        // object, those of its children that are not tappable themselves).
        private static void Items(Transform t, List<string> items, bool withChildren)
        {
            Vector3 p = t.position;
            if (!t.gameObject.activeInHierarchy || Mathf.Abs(p.x) > 560 || Mathf.Abs(p.y) > 420)
            {
                return;
            }
            foreach (UIWidget w in t.GetComponents<UIWidget>().Where(w => w.enabled && w.alpha > 0.01f))
            {
                if (w is UILabel label && !string.IsNullOrEmpty(label.text))
                {
                    items.Add("\"" + label.text.Replace("\n", " / ") + "\"");
                }
                else if (w is UISprite sprite && !string.IsNullOrEmpty(sprite.spriteName))
                {
                    items.Add("[sprite " + sprite.spriteName + "]");
                }
                else if (w is UITexture texture && texture.mainTexture != null)
                {
                    items.Add("[texture " + texture.mainTexture.name + "]");
                }
            }
            Renderer renderer = t.GetComponent<Renderer>();
            if (renderer != null && renderer.enabled && renderer.sharedMaterial.mainTexture != null)
            {
                items.Add("[texture " + renderer.sharedMaterial.mainTexture.name + "]");
            }
            GUIText guiText = t.GetComponent<GUIText>();
            if (guiText != null && guiText.enabled)
            {
                items.Add("\"" + guiText.text + "\"");
            }
            if (withChildren)
            {
                foreach (Transform child in t)
                {
                    if (!Button(child) && child.GetComponent<ScreenBase>() == null)
                    {
                        Items(child, items, true);
                    }
                }
            }
        }
    }
}
