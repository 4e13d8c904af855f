// Stand-in for the Unity engine: the player loop and the simulated phone (pointer, typed commands, screen dump).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        public const float FrameTime = 1f / 30f;
        static readonly Queue<Action> sInput = new Queue<Action>();
        static bool sQuit, sQuitRequested, sInFrame;
        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool HasQuit => sQuit;

        public static void Reset()
        {
            Engine.Reset();
            Resources.Reset();
            SceneManagement.SceneManager.Reset();
            Time.timeScale = 1;
            Time.sDelta = FrameTime;
            sInput.Clear();
            Input.sHeld = Input.sDown = Input.sUp = false;
            GUI.sPending = null;
            GUI.sLabels.Clear();
            sQuit = sQuitRequested = sInFrame = false;
            PlayerPrefs.Reload();
        }

        public static void RegisterScene(string name, Action build) { Engine.sScenes[name] = build; }

        public static void RegisterPrefab(string path, GameObject template)
        {
            template.transform.SetParent(null, false);
            template.mTemplate = true;
            Resources.sPrefabs[Resources.Norm(path)] = template;
            Engine.Build(null, template);
        }

        public static void LoadFirstScene(string name)
        {
            Engine.sLive = true;
            if (Engine.sScenes.ContainsKey(name)) Engine.LoadNow(name); else Engine.LoadScene(name);
        }

        public static void Step(int frames = 1) { for (int i = 0; i < frames && !sQuit; i++) Frame(); }

        public static void Wait(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-3));

        // Input -> Start -> Update -> coroutines -> Invokes -> OnGUI -> Destroys -> scene load.
        static void Frame()
        {
            Engine.sFrame++;
            // Every frame lasts exactly 1/30 s scaled by timeScale, unlike Unity, whose frames
            // take real time.
            Time.sDelta = FrameTime * Time.timeScale;
            Engine.sTime += Time.sDelta;
            sInFrame = true;
            try {
                Phases();
            } finally {
                sInFrame = false;
            }
            if (sQuitRequested) DoQuit();
        }

        static void Phases()
        {
            Input.sDown = Input.sUp = false;
            while (sInput.Count > 0) sInput.Dequeue()();
            Canvas.DriveRoots();
            foreach (MonoBehaviour mb in Engine.LiveBehaviours())
                if (mb.mOnEnabled && !mb.mStarted) { mb.mStarted = true; Engine.Call(mb, "Start"); }
            foreach (MonoBehaviour mb in Engine.LiveBehaviours()) if (mb.mOnEnabled && mb.mStarted) Engine.Call(mb, "Update");
            Engine.RunCoroutines();
            Engine.RunInvokes();
            GUI.sLabels.Clear();
            GUI.sInGUI = true;
            // OnGUI runs once per frame here, whereas Unity calls it several times per frame, once
            // per GUI event such as layout and repaint.
            foreach (MonoBehaviour mb in Engine.LiveBehaviours()) if (mb.mOnEnabled) Engine.Call(mb, "OnGUI");
            GUI.sInGUI = false;
            if (GUI.sPending != null) Console.Out.WriteLine("error: no GUI button \"" + GUI.sPending + "\"");
            GUI.sPending = null;
            Engine.RunDestroys();
            if (Engine.sPendingScene != null) {
                string scene = Engine.sPendingScene;
                Engine.sPendingScene = null;
                Engine.LoadNow(scene);
            }
        }

        internal static void RequestQuit() { if (sInFrame) sQuitRequested = true; else DoQuit(); }

        static void DoQuit()
        {
            if (sQuit) return;
            foreach (MonoBehaviour mb in Engine.LiveBehaviours()) Engine.Call(mb, "OnApplicationQuit");
            Engine.UnloadAll();
            PlayerPrefs.Save();
            sQuit = true;
        }

        static void Broadcast(string message, bool value)
        {
            foreach (MonoBehaviour mb in Engine.LiveBehaviours()) Engine.Call(mb, message, true, value);
        }

        public static void PointerDown(Vector2 screenPos) => sInput.Enqueue(() => { Input.sPos = screenPos; Input.sHeld = Input.sDown = true; });
        public static void PointerMove(Vector2 screenPos) => sInput.Enqueue(() => { Input.sPos = screenPos; });
        public static void PointerUp(Vector2 screenPos) => sInput.Enqueue(() => { Input.sPos = screenPos; Input.sHeld = false; Input.sUp = true; });

        public static void UnitySendMessage(string objectName, string methodName, string message) => Send(objectName, methodName, true, message);

        static void Send(string objectName, string methodName, bool hasArg, string message) => sInput.Enqueue(() => {
            GameObject go = GameObject.Find(objectName);
            if (go == null) Console.Out.WriteLine("error: SendMessage: object " + objectName + " not found");
            else if (hasArg) go.SendMessage(methodName, message);
            else go.SendMessage(methodName);
        });

        public static void RunAll(TextReader input)
        {
            string line;
            while (!sQuit && (line = input.ReadLine()) != null) Run(line);
            if (!sQuit) RequestQuit();
        }

        public static void Run(string commandLine)
        {
            string line = (commandLine ?? "").Trim();
            if (line == "" || line.StartsWith("#")) return;
            Console.Out.WriteLine("> " + line);
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string Rest(int i) => i < w.Length ? string.Join(" ", w, i, w.Length - i) : null;
            if (sQuit) { Console.Out.WriteLine("error: the app has quit"); return; }
            switch (w[0]) {
                case "wait":
                    if (w.Length > 1 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s)) Wait(s);
                    else Console.Out.WriteLine("error: wait <seconds>");
                    break;
                case "tap":
                case "drag":
                    List<Vector2> points = new List<Vector2>();
                    for (int i = 1; i < w.Length; i++) {
                        Vector2? p = ScreenPoint(w[i]);
                        if (p == null) return;
                        points.Add(p.Value);
                    }
                    if (points.Count == 0) { Console.Out.WriteLine("error: " + w[0] + " <object> ..."); return; }
                    PointerDown(points[0]);
                    Step();
                    for (int i = 1; i < points.Count; i++) { PointerMove(points[i]); Step(); }
                    PointerUp(points[points.Count - 1]);
                    Step();
                    break;
                case "click":
                    Click(Rest(1));
                    break;
                case "gui":
                    GUI.sPending = Rest(1) ?? "";
                    Step();
                    break;
                case "send":
                    if (w.Length < 3) { Console.Out.WriteLine("error: send <object> <method> [arg]"); return; }
                    Send(w[1], w[2], w.Length > 3, Rest(3));
                    Step();
                    break;
                case "screen":
                    Console.Out.Write(Dump(Rest(1)));
                    break;
                case "pause":
                    Broadcast("OnApplicationFocus", false);
                    Broadcast("OnApplicationPause", true);
                    break;
                case "resume":
                    Broadcast("OnApplicationPause", false);
                    Broadcast("OnApplicationFocus", true);
                    Step();
                    break;
                case "quit":
                    RequestQuit();
                    break;
                default:
                    Console.Out.WriteLine("error: unknown command " + w[0] + " (wait, tap, drag, click, gui, send, screen, pause, resume, quit)");
                    break;
            }
        }

        static GameObject FindAny(string name)
        {
            foreach (GameObject go in Engine.sObjects) if (go.mName == name && !go.mDestroyed && !go.IsTemplate) return go;
            return null;
        }

        static bool IsUI(GameObject go) => go.mTransform is RectTransform && go.GetComponentInParent<Canvas>() != null;

        static Vector2? ScreenPoint(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null) { Console.Out.WriteLine("error: no active object named " + name); return null; }
            if (IsUI(go)) return (Vector2)go.transform.position;
            Camera cam = Camera.main;
            if (cam == null) { Console.Out.WriteLine("error: no camera"); return null; }
            return (Vector2)cam.WorldToScreenPoint(go.transform.position);
        }

        /// <summary>
        /// onClick is invoked directly, skipping the pointer hit test that a real tap goes through
        /// in Unity, so an object lying over the button cannot block it.
        /// </summary>
        static void Click(string name)
        {
            GameObject go = name == null ? null : GameObject.Find(name) ?? FindAny(name);
            Button b = go != null ? go.GetComponent<Button>() : null;
            string why = go == null ? "no object named " + name : b == null ? name + " has no Button"
                : !go.activeInHierarchy ? name + " is not active" : !b.interactable ? name + " is not interactable" : null;
            if (why != null) { Console.Out.WriteLine("error: click: " + why); return; }
            sInput.Enqueue(() => {
                try { b.onClick.Invoke(); } catch (Exception e) { Engine.LogException(e); }
            });
            Step();
        }

        // One line per active object: its path, what it shows, and its anchored (UI) or world position.
        public static string Dump(string filter = null)
        {
            Canvas.DriveRoots();
            StringBuilder sb = new StringBuilder();
            sb.Append("scene ").Append(Engine.sSceneName).Append(" t=").Append(Time.time.ToString("0.00", CultureInfo.InvariantCulture)).AppendLine();
            foreach (GameObject go in Engine.sObjects.ToArray())
                if (go.mTransform.mParent == null && !go.mDestroyed && !go.mTemplate) DumpTree(go, filter, sb);
            if (GUI.sLabels.Count > 0) sb.Append("gui: ").AppendLine(string.Join(" | ", GUI.sLabels));
            return sb.ToString();
        }

        static void DumpTree(GameObject go, string filter, StringBuilder sb)
        {
            if (!go.mActiveSelf) return;
            string path = go.Path;
            if (string.IsNullOrEmpty(filter) || path.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0) sb.AppendLine(path + Describe(go));
            foreach (Transform t in go.mTransform.mChildren) DumpTree(t.mGameObject, filter, sb);
        }

        static string Q(string s) => "\"" + (s ?? "").Replace("\n", "\\n") + "\"";
        static string Off(bool on) => on ? "" : "(off)";

        static string Describe(GameObject go)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Component c in go.mComponents) {
                string d = c switch {
                    Text t => "text=" + Q(t.text) + Off(t.enabled),
                    Image i => "image=" + (i.sprite != null ? i.sprite.name : "none") + Off(i.enabled),
                    Button b => b.interactable ? "button" : "button(disabled)",
                    Slider s => "slider=" + Mathf.F(s.value),
                    Animator a => a.mState != "" || a.mParams.Count > 0 ? "state=" + a.mState + BoolParams(a) : null,
                    Animation a => a.mClip != "" ? "clip=" + a.mClip + (a.isPlaying ? "(playing)" : "") : null,
                    TextMesh m => "textmesh=" + Q(m.text),
                    SpriteRenderer r => "sprite=" + (r.sprite != null ? r.sprite.name : "none") + Off(r.enabled),
                    _ => null,
                };
                if (d != null) sb.Append("  ").Append(d);
            }
            if (go.mTransform is RectTransform rt) sb.Append("  ui=").Append(rt.anchoredPosition);
            else sb.Append("  at=").Append((Vector2)go.mTransform.position);
            return sb.ToString();
        }

        static string BoolParams(Animator a)
        {
            string s = "";
            foreach (var kv in a.mParams) if (kv.Value) s += "," + kv.Key;
            return s == "" ? "" : " [" + s.Substring(1) + "]";
        }
    }
}
