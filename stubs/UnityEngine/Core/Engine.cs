// Stand-in for Unity's player loop (the engine is not available here): the driver that the host and tests use to run frames, scenes, coroutines and settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        sealed class Invocation { public MonoBehaviour owner; public string method; public double due; public float rate; }
        sealed class SceneLoad { public string name; public int index; public bool additive; public AsyncOperation op; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<ResourceRequest> requests = new List<ResourceRequest>();
        static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<SceneLoad> loads = new List<SceneLoad>();
        static readonly Dictionary<string, JsonElement> settings = new Dictionary<string, JsonElement>();
        static readonly Dictionary<string, KeyValuePair<int, System.Action>> scenes = new Dictionary<string, KeyValuePair<int, System.Action>>();
        internal static Scene active = new Scene("", -1);
        static string dataPath, resourcesPath;
        static bool inFrame;

        public static bool QuitRequested { get; set; }
        public static IReadOnlyList<GameObject> RootObjects { get { return roots.Where(r => !r.destroyed).ToArray(); } }

        public static string DataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), "data"));
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
        }

        public static string ResourcesPath
        {
            get { return resourcesPath ?? (resourcesPath = FindResources()); }
            set { resourcesPath = value; Resources.cache.Clear(); }
        }

        static string FindResources()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "src", "Resources");
                    if (Directory.Exists(p)) return p;
                }
            return null;
        }

        public static void Reset(string dataPath = null)
        {
            foreach (var g in roots.ToArray()) if (!g.destroyed) DestroyNow(g);
            roots.Clear(); behaviours.Clear(); startQueue.Clear(); doomed.Clear(); coroutines.Clear(); invokes.Clear();
            requests.Clear(); loads.Clear(); settings.Clear(); scenes.Clear(); Resources.cache.Clear(); Animator.all.Clear();
            active = new Scene("", -1);
            QuitRequested = false;
            Time.Reset(); Input.Reset(); Screen.Reset();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Engine.dataPath = Path.GetFullPath(dataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "data"));
            Directory.CreateDirectory(Engine.dataPath);
            PlayerPrefs.Reload();
        }

        public static void LoadSettings(string jsonFile)
        {
            var opts = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using (var doc = JsonDocument.Parse(File.ReadAllText(jsonFile), opts))
                foreach (var p in doc.RootElement.EnumerateObject()) settings[p.Name] = p.Value.Clone();
        }

        public static void SetSetting(string key, object value)
        {
            if (value == null) settings.Remove(key);
            else settings[key] = value is JsonElement e ? e.Clone() : JsonSerializer.SerializeToElement(value, value.GetType());
        }

        public static string GetSetting(string key)
        {
            JsonElement v;
            if (!settings.TryGetValue(key, out v)) return null;
            return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
        }

        public static void RegisterScene(string name, int buildIndex, System.Action build) { scenes[name] = new KeyValuePair<int, System.Action>(buildIndex, build); }
        public static void PressKey(KeyCode key) { Input.pending.Add(key); }
        public static void SetTouches(params Touch[] touches) { Input.touchList = touches ?? new Touch[0]; }
        public static void Quit() { SendToAll("OnApplicationQuit", null); }

        public static void SendToAll(string message, object arg)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.destroyed || b.go == null || !b.go.activeInHierarchy) continue;
                var m = FindMethod(b.GetType(), message, arg == null ? 0 : 1);
                if (m != null) Call(b, m, arg);
            }
        }

        public static void Run(float seconds)
        {
            double elapsed = 0;
            for (int cap = (int)(seconds * 3000) + 2; elapsed < seconds - 1e-6 && cap > 0; cap--)
            {
                double d = Time.scale > 0f ? Time.Step * Time.scale : Time.Step;
                Frame();
                elapsed += d;
            }
        }

        public static bool RunUntil(Func<bool> cond, float maxSeconds)
        {
            for (double e = 0; !cond(); e += Time.Step)
            {
                if (e >= maxSeconds - 1e-6) return false;
                Frame();
            }
            return true;
        }

        public static void Frame()
        {
            inFrame = true;
            try
            {
                Time.dt = Time.Step * Time.scale;
                Input.BeginFrame();
                DoLoads();
                // Each queued resource request is loaded at once at the start of the next frame,
                // its progress going straight to 1.
                foreach (var r in requests.ToArray())
                {
                    requests.Remove(r);
                    try { r.asset = Resources.Load(r.path, r.type); } catch (Exception e) { Debug.LogException(e); }
                    r.progress = 1f;
                    r.isDone = true;
                }
                RunStarts();
                // FixedUpdate runs exactly once per frame here, unlike Unity, which runs it zero
                // or more times a frame to keep pace with its fixed timestep.
                Phase(m => m.FixedUpdate);
                Physics.Step();
                Resume(Coroutine.Wait.Fixed);
                Phase(m => m.Update);
                ResumeWaiting();
                RunInvokes();
                Animator.StepAll(Time.dt);
                Phase(m => m.LateUpdate);
                Resume(Coroutine.Wait.EndOfFrame);
                DoDestroys();
            }
            finally
            {
                Time.frameCount++;
                Time.t += Time.dt;
                // Unscaled and realtime clocks both move by one fixed step per frame whatever the
                // time scale, while Unity advances them by the measured real frame time.
                Time.ut += Time.Step;
                Time.rt += Time.Step;
                Input.EndFrame();
                behaviours.RemoveAll(b => b.destroyed);
                coroutines.RemoveAll(c => c.done);
                invokes.RemoveAll(i => i.owner == null);
                inFrame = false;
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 20 && startQueue.Count > 0; pass++)
            {
                var batch = startQueue;
                startQueue = new List<MonoBehaviour>();
                bool any = false;
                foreach (var b in batch)
                {
                    if (b.destroyed || b.started) continue;
                    if (!b.live) { startQueue.Add(b); continue; }
                    b.started = true;
                    any = true;
                    var m = M(b).Start;
                    if (m != null && CallNoArgs(b, m) is IEnumerator e && b.live) StartCoroutine(b, e, "Start");
                }
                if (!any) break;
            }
        }

        static void Phase(Func<Msgs, MethodInfo> pick)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!b.live || !b.started || b.destroyed) continue;
                var m = pick(M(b));
                if (m != null) CallNoArgs(b, m);
            }
        }

        internal static void MarkForDestroy(Object o, float delay) { doomed.Add(new KeyValuePair<Object, double>(o, Time.t + Math.Max(0f, delay))); }

        static void DoDestroys()
        {
            double now = Time.t + 1e-6;
            for (int pass = 0; pass < 8; pass++)
            {
                var due = doomed.Where(d => d.Value <= now).ToList();
                if (due.Count == 0) break;
                doomed.RemoveAll(d => d.Value <= now);
                foreach (var d in due) if (Object.Alive(d.Key)) DestroyNow(d.Key);
            }
        }

        // Scenes: a load queued now happens at the start of the next frame.
        internal static AsyncOperation QueueLoad(string name, int index, bool additive, bool async)
        {
            var l = new SceneLoad { name = name, index = index, additive = additive, op = async ? new AsyncOperation() : null };
            loads.Add(l);
            return l.op;
        }

        static void DoLoads()
        {
            while (loads.Count > 0)
            {
                var l = loads[0];
                if (l.op != null && !l.op.allowSceneActivation) { l.op.progress = 0.9f; return; }
                loads.RemoveAt(0);
                LoadNow(l);
                if (l.op != null) { l.op.progress = 1f; l.op.isDone = true; }
            }
        }

        static void LoadNow(SceneLoad l)
        {
            string name = l.name;
            int index = l.index;
            System.Action build = null;
            KeyValuePair<int, System.Action> s;
            if (name != null)
            {
                // An unregistered name still unloads the current scene's objects and becomes an
                // empty active scene with index -1, and an unregistered index gets the name "",
                // unlike Unity, which logs an error and loads nothing.
                if (scenes.TryGetValue(name, out s)) { index = s.Key; build = s.Value; } else index = -1;
            }
            else
            {
                foreach (var kv in scenes) if (kv.Value.Key == index) { name = kv.Key; build = kv.Value.Value; break; }
                if (name == null) name = "";
            }
            Console.WriteLine("Scene: " + name + " (" + index + ")");
            if (!l.additive)
            {
                foreach (var r in roots.ToArray()) if (!r.destroyed && !r.dontDestroy) DestroyNow(r);
                active = new Scene(name, index);
            }
            if (build != null)
            {
                deferred = new List<MonoBehaviour>();
                try { build(); } catch (Exception e) { Debug.LogException(e); }
                var built = deferred;
                deferred = null;
                foreach (var b in built) Sync(b);
            }
            foreach (var b in behaviours.ToArray())
            {
                if (!b.live || b.destroyed) continue;
                var m = FindMethod(b.GetType(), "OnLevelWasLoaded", 1);
                if (m != null && m.GetParameters().Length == 1) Call(b, m, index);
            }
        }

        // Coroutines: the first step runs at once; the frame resumes them by what they wait on.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, method = method };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object y = top.Current;
                co.on = y;
                co.frame = inFrame ? Time.frameCount : Time.frameCount - 1;
                if (y is WaitForSeconds w) { co.wait = Coroutine.Wait.Seconds; co.until = Time.t + w.seconds; }
                else if (y is WaitForEndOfFrame) co.wait = Coroutine.Wait.EndOfFrame;
                else if (y is WaitForFixedUpdate) co.wait = Coroutine.Wait.Fixed;
                else if (y is Coroutine c)
                {
                    if (c.done) continue;
                    co.wait = Coroutine.Wait.Routine;
                }
                else if (y is AsyncOperation) co.wait = Coroutine.Wait.Operation;
                else if (y is IEnumerator e) { co.stack.Push(e); continue; }
                else co.wait = Coroutine.Wait.Frame;
                return;
            }
        }

        static bool OwnerGone(Coroutine co) { return co.owner.destroyed || co.owner.go == null || !co.owner.go.activeInHierarchy; }

        static void Resume(Coroutine.Wait kind)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.wait != kind) continue;
                if (OwnerGone(co)) co.done = true; else Step(co);
            }
        }

        static void ResumeWaiting()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                bool ready;
                switch (co.wait)
                {
                    case Coroutine.Wait.Frame: ready = co.frame < Time.frameCount; break;
                    case Coroutine.Wait.Seconds: ready = co.frame < Time.frameCount && Time.t >= co.until - 1e-6; break;
                    case Coroutine.Wait.Routine: ready = ((Coroutine)co.on).done; break;
                    case Coroutine.Wait.Operation: ready = ((AsyncOperation)co.on).isDone; break;
                    default: ready = false; break;
                }
                if (!ready) continue;
                if (OwnerGone(co)) co.done = true; else Step(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var co in coroutines) if (!co.done && ReferenceEquals(co.owner, owner) && match(co)) co.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.t + Math.Max(0f, time), rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (var i in invokes) if (ReferenceEquals(i.owner, owner) && (method == null || i.method == method)) i.owner = null;
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                var b = i.owner;
                if (b == null || Time.t < i.due - 1e-6) continue;
                if (b.destroyed) { i.owner = null; continue; }
                if (i.rate < 0f) i.owner = null;
                else i.due = i.rate > 0f ? i.due + i.rate : Time.t + Time.Step;
                var m = FindMethod(b.GetType(), i.method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + i.method + " couldn't be called.");
                    i.owner = null;
                }
                else Call(b, m, null);
            }
        }
    }
}
