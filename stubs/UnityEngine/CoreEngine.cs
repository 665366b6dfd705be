// Stand-in for the Unity engine: the frame loop (Engine, stand-in only), Time, Application and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixed;
        internal static float m_deltaTime, m_unscaledDeltaTime, m_time, m_unscaledTime, m_fixedTime, m_levelLoadTime;
        internal static int m_frameCount;
        public static float timeScale = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : m_deltaTime; } }
        /// <summary>
        /// Returns the current frame's delta with no smoothing, unlike Unity's smoothDeltaTime.
        /// </summary>
        public static float smoothDeltaTime { get { return m_deltaTime; } }
        public static float unscaledDeltaTime { get { return m_unscaledDeltaTime; } }
        public static float time { get { return inFixed ? m_fixedTime : m_time; } }
        public static float fixedTime { get { return m_fixedTime; } }
        public static float unscaledTime { get { return m_unscaledTime; } }
        /// <summary>
        /// Like unscaledTime, this advances only by Engine.frameLength per Step, while Unity's
        /// value follows the wall clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return m_unscaledTime; } }
        public static float timeSinceLevelLoad { get { return m_time - m_levelLoadTime; } }
        public static int frameCount { get { return m_frameCount; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float m_progress;
        internal bool m_done;
        internal int sceneIndex;
        public float progress { get { return m_progress; } }
        public bool isDone { get { return m_done; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public static class Application
    {
        internal static int m_loadedLevel;
        internal static List<string> m_scenes;
        /// <summary>Stand-in: settable so a test can run as inside the editor.</summary>
        public static bool isEditor { get; set; }
        /// <summary>Stand-in: settable so a test can run scripts as the editor does outside play mode.</summary>
        public static bool isPlaying { get; set; } = true;
        public static bool isMobilePlatform { get; set; }
        /// <summary>Stand-in: settable so a test or the host can pick the data folder.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-stand-in");
        /// <summary>
        /// Points at the running .NET application's base directory, not at a game data folder as in
        /// a Unity build.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        /// <summary>
        /// Stays English until set, unlike Unity, which reads the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// Only stored: frames here advance by Engine.frameLength per Step whatever this holds.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string version { get; set; } = "1.0";
        /// <summary>Stand-in: set when the game asked to quit.</summary>
        public static bool quitRequested;

        internal static List<string> scenes
        {
            get
            {
                if (m_scenes == null)
                {
                    var file = Path.Combine(Resources.root, "ScenesInBuild.txt");
                    // The scene list comes from Resources/ScenesInBuild.txt, one trimmed name per
                    // line with blank lines dropped, instead of Unity's build settings; it is read
                    // once and then kept until Reset.
                    m_scenes = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).ToList() : new List<string>();
                }
                return m_scenes;
            }
        }
        public static int levelCount { get { return scenes.Count; } }
        public static int loadedLevel { get { return m_loadedLevel; } }
        public static string loadedLevelName { get { return m_loadedLevel >= 0 && m_loadedLevel < scenes.Count ? scenes[m_loadedLevel] : ""; } }
        public static bool isLoadingLevel { get { return Engine.pendingLoad != null; } }

        /// <summary>
        /// Nothing exits here: the call only sets quitRequested and sends OnApplicationQuit, while
        /// Unity ends the player (and ignores Quit in the editor).
        /// </summary>
        public static void Quit() { quitRequested = true; Engine.Broadcast("OnApplicationQuit", null); }
        /// <summary>
        /// Loads at once, before returning, whereas Unity's LoadLevel and SceneManager.LoadScene
        /// finish the load in the next frame.
        /// </summary>
        public static void LoadLevel(int index) { Engine.LoadScene(Engine.CheckScene(index)); }
        public static void LoadLevel(string name) { Engine.LoadScene(Engine.CheckScene(name)); }
        public static AsyncOperation LoadLevelAsync(int index) { return Engine.LoadSceneAsync(Engine.CheckScene(index)); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.LoadSceneAsync(Engine.CheckScene(levelName)); }
    }

    /// <summary>Stand-in only: the project's settings that the engine keeps (Unity's ProjectSettings/), read from
    /// Resources/ProjectSettings.txt: "name = value" a line, # starts a comment.</summary>
    internal static class ProjectSettings
    {
        static Dictionary<string, string> values;

        internal static string Get(string name)
        {
            if (values == null)
            {
                values = new Dictionary<string, string>();
                var file = Path.Combine(Resources.root, "ProjectSettings.txt");
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0 && !line.TrimStart().StartsWith("#")) values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
            }
            string value;
            return values.TryGetValue(name, out value) ? value : null;
        }
    }

    /// <summary>Stand-in only: the host's side of the engine (frame loop, scene builders, reset).</summary>
    public static class Engine
    {
        public static float frameLength = 0.02f;
        internal static int deferDepth, buildingAsset;
        static readonly List<Component> deferred = new List<Component>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static AsyncOperation pendingLoad;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        /// <summary>Exceptions thrown by game code during messages (also logged through Debug).</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        /// <summary>Registers the code that builds a scene (scene files are not part of the stand-in).</summary>
        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        /// <summary>Runs code that creates objects as a scene load would: Awake/OnEnable come after it returns,
        /// and what their Awake destroyed is gone before the first frame.</summary>
        public static void Build(Action build)
        {
            int mark = destroyQueue.Count;
            Instantiating(build);
            ProcessDestroyQueue(mark, float.NegativeInfinity);
        }

        internal static void Instantiating(Action build)
        {
            deferDepth++;
            try { build(); }
            finally
            {
                if (--deferDepth == 0)
                {
                    var list = deferred.ToArray();
                    deferred.Clear();
                    foreach (var c in list) if (!c.destroyed && c.gameObject.activeInHierarchy) Activate(c);
                }
            }
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static void RunSeconds(float seconds) { Run((int)Math.Ceiling(seconds / frameLength - 1e-4)); }

        public static void Step()
        {
            Input.NewFrame();
            Time.m_frameCount++;
            // Each Step counts as frameLength long whatever the wall clock says, whereas Unity
            // measures the real time since the last frame.
            Time.m_unscaledDeltaTime = frameLength;
            Time.m_unscaledTime += frameLength;
            Time.m_deltaTime = frameLength * Time.timeScale;
            Time.m_time += Time.m_deltaTime;
            ProcessLoad();
            RunStarts();
            // The catch-up has no cap: with frameLength 0.1 and timeScale 1, m_time grows by 0.1
            // and five fixed steps of 0.02 run in one Step, while Unity bounds a frame's fixed
            // steps through Time.maximumDeltaTime.
            while (Time.m_fixedTime + Time.fixedDeltaTime <= Time.m_time + 1e-5f && Time.fixedDeltaTime > 0f)
            {
                Time.m_fixedTime += Time.fixedDeltaTime;
                Time.inFixed = true;
                try
                {
                    ForEachBehaviour(mb => Send(mb, "FixedUpdate"));
                    Physics2D.Simulate(Time.fixedDeltaTime);
                    RunCoroutines(c => c is WaitForFixedUpdate);
                }
                finally { Time.inFixed = false; }
            }
            ForEachBehaviour(mb => Send(mb, "Update"));
            RunInvokes();
            RunCoroutines(c => !(c is WaitForFixedUpdate) && !(c is WaitForEndOfFrame));
            Animator.Advance(Time.deltaTime);
            AudioSource.Advance(Time.deltaTime);
            ParticleSystem.Advance(Time.deltaTime);
            ForEachBehaviour(mb => Send(mb, "LateUpdate"));
            Render();
            GUI.drawn.Clear();
            ForEachBehaviour(mb => Send(mb, "OnGUI"));
            RunCoroutines(c => c is WaitForEndOfFrame);
            // Delayed and plain Destroy calls are carried out here, after rendering and OnGUI,
            // whereas Unity finishes them after the Update loop and before rendering.
            ProcessDestroyQueue(0, Time.time);
        }

        /// <summary>Destroys every object and resets the stand-in's static state (for tests and the host).</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.sceneObjects.ToArray()) MarkDestroyed(go);
            GameObject.sceneObjects.Clear();
            deferred.Clear(); pendingStart.Clear(); destroyQueue.Clear(); builders.Clear(); exceptions.Clear();
            pendingLoad = null; deferDepth = 0; buildingAsset = 0;
            Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f; Time.inFixed = false;
            Time.m_time = Time.m_unscaledTime = Time.m_fixedTime = Time.m_levelLoadTime = Time.m_deltaTime = Time.m_unscaledDeltaTime = 0f;
            Time.m_frameCount = 0;
            frameLength = 0.02f;
            Application.m_loadedLevel = 0; Application.m_scenes = null; Application.quitRequested = false;
            Application.systemLanguage = SystemLanguage.English;
            Application.isEditor = false; Application.isPlaying = true;
            Resources.ClearCache();
            Input.Reset(); PlayerPrefs.Reset(); Screen.Reset(); Debug.Reset(); Physics2D.Reset(); GUI.drawn.Clear();
        }

        /// <summary>Stand-in: the application loses or regains focus / is paused, as the OS would tell Unity.</summary>
        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }
        public static void Focus(bool focused) { Broadcast("OnApplicationFocus", focused); }

        internal static void Broadcast(string message, object arg)
        {
            foreach (var c in Object.AllComponents().ToArray())
                if (c is MonoBehaviour && c.gameObject.activeInHierarchy && !c.destroyed) Invoke(c, message, arg, true);
        }

        // ---- scenes ----
        internal static int CheckScene(int index)
        {
            if (index < 0 || index >= Application.scenes.Count) { Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings."); return -1; }
            return index;
        }
        internal static int CheckScene(string name)
        {
            int i = Application.scenes.IndexOf(name);
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return i;
        }
        internal static AsyncOperation LoadSceneAsync(int index)
        {
            if (index < 0) return null;
            pendingLoad = new AsyncOperation { sceneIndex = index };
            return pendingLoad;
        }
        static void ProcessLoad()
        {
            var op = pendingLoad;
            if (op == null) return;
            // The first Step after LoadLevelAsync only sets progress to 0.9. The load runs on a
            // later Step once allowSceneActivation is true, so progress never shows the gradual
            // values Unity reports.
            if (op.m_progress < 0.9f) { op.m_progress = 0.9f; return; }
            if (!op.allowSceneActivation) return;
            pendingLoad = null;
            LoadScene(op.sceneIndex);
            op.m_progress = 1f;
            op.m_done = true;
        }
        /// <summary>Loads a scene now: destroys what is not DontDestroyOnLoad, builds the scene, sends OnLevelWasLoaded.</summary>
        public static void LoadScene(int index)
        {
            if (index < 0) return;
            foreach (var go in GameObject.sceneObjects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
            Application.m_loadedLevel = index;
            Time.m_levelLoadTime = Time.m_time;
            Action build;
            if (builders.TryGetValue(Application.scenes[index], out build)) Build(build);
            Broadcast("OnLevelWasLoaded", index);
        }

        // ---- lifecycle ----
        internal static Dictionary<GameObject, bool> ActiveStates(GameObject root)
        {
            var d = new Dictionary<GameObject, bool>();
            foreach (var t in root.GetComponentsInChildren<Transform>(true)) d[t.gameObject] = t.gameObject.activeInHierarchy;
            return d;
        }
        internal static void ApplyActivation(GameObject root, Dictionary<GameObject, bool> before)
        {
            if (root.isAsset) return;
            foreach (var t in root.GetComponentsInChildren<Transform>(true))
            {
                var go = t.gameObject;
                bool was, now = go.activeInHierarchy;
                if (!before.TryGetValue(go, out was) || was == now) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (now) Activate(c);
                    else
                    {
                        if (c is Behaviour b) SendDisable(b);
                        if (c is MonoBehaviour mb) mb.coroutines.Clear();
                    }
                }
            }
        }
        internal static void Activate(Component c)
        {
            if (deferDepth > 0) { if (!deferred.Contains(c)) deferred.Add(c); return; }
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            }
            var b = c as Behaviour;
            if (b == null || b.enabled) SendEnable(c);
        }
        internal static void SendEnable(Component c)
        {
            if (c.enableSent || !c.awoken) return;
            c.enableSent = true;
            Send(c, "OnEnable");
            if (!c.started && !pendingStart.Contains(c)) pendingStart.Add(c);
        }
        internal static void SendDisable(Component c)
        {
            if (!c.enableSent) return;
            c.enableSent = false;
            Send(c, "OnDisable");
        }
        static void RunStarts()
        {
            foreach (var c in pendingStart.ToArray())
            {
                if (c.destroyed) { pendingStart.Remove(c); continue; }
                var b = c as Behaviour;
                if (b != null ? !b.isActiveAndEnabled : !c.gameObject.activeInHierarchy) continue;
                pendingStart.Remove(c);
                if (c.started) continue;
                c.started = true;
                Send(c, "Start");
            }
        }
        // The behaviours of every object, or of `on` alone.
        static void ForEachBehaviour(Action<MonoBehaviour> action, GameObject on = null)
        {
            foreach (var c in (on != null ? on.components : Object.AllComponents()).ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && mb.started && mb.isActiveAndEnabled) action(mb);
            }
        }

        // Each enabled camera in depth order, as Camera.current, sends its own behaviours the render messages. The
        // picture takes the camera's pixel size once it is culled; its image effects chain as Unity's: the first
        // gets the picture, each one's dest is the next one's src, the last writes to the camera's targetTexture
        // (null: the screen). Nothing is drawn.
        static void Render()
        {
            foreach (var cam in Object.AllComponents().OfType<Camera>().OrderBy(c => c.depth).ToArray())
            {
                if (cam.destroyed || !cam.isActiveAndEnabled) continue;
                var go = cam.gameObject;
                Camera.current = cam;
                ForEachBehaviour(mb => Send(mb, "OnPreCull"), go);
                int w = cam.pixelWidth, h = cam.pixelHeight;
                ForEachBehaviour(mb => Send(mb, "OnPreRender"), go);
                ForEachBehaviour(mb => Send(mb, "OnPostRender"), go);
                var effects = new List<MonoBehaviour>();
                ForEachBehaviour(mb => { if (FindMethod(mb.GetType(), "OnRenderImage", 2) != null) effects.Add(mb); }, go);
                RenderTexture src = RenderTexture.GetTemporary(w, h);
                for (int i = 0; i < effects.Count; i++)
                {
                    RenderTexture dest = i == effects.Count - 1 ? cam.targetTexture : RenderTexture.GetTemporary(w, h);
                    Call(effects[i], FindMethod(effects[i].GetType(), "OnRenderImage", 2), new object[] { src, dest });
                    src = dest;
                }
                Camera.current = null;
            }
        }
        static void RunInvokes()
        {
            foreach (var c in Object.AllComponents().ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.invokes.Count == 0 || !mb.gameObject.activeInHierarchy) continue;
                foreach (var inv in mb.invokes.ToArray())
                {
                    if (mb.destroyed || inv.Value[0] > Time.time + 1e-5f || !mb.invokes.Contains(inv)) continue;
                    if (inv.Value[1] > 0f) inv.Value[0] += inv.Value[1]; else mb.invokes.Remove(inv);
                    Send(mb, inv.Key);
                }
            }
        }

        // ---- coroutines ----
        static void RunCoroutines(Func<object, bool> phase)
        {
            foreach (var c in Object.AllComponents().ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.coroutines.Count == 0 || !mb.gameObject.activeInHierarchy) continue;
                foreach (var co in mb.coroutines.ToArray())
                {
                    if (co.done || mb.destroyed || !phase(co.waiting) || !Ready(co)) continue;
                    StepCoroutine(co);
                }
            }
        }
        static bool Ready(Coroutine co)
        {
            var w = co.waiting;
            if (w is WaitForSeconds) return Time.time + 1e-5f >= co.resumeAt;
            if (w is WaitForSecondsRealtime) return Time.unscaledTime + 1e-5f >= co.resumeAt;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return co.stepFrame < Time.frameCount || w is WaitForFixedUpdate || w is WaitForEndOfFrame;
        }
        internal static void StepCoroutine(Coroutine co)
        {
            while (true)
            {
                if (co.done) return;
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(co); return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var value = top.Current;
                if (value is IEnumerator) { co.stack.Push((IEnumerator)value); continue; }
                co.waiting = value;
                co.stepFrame = Time.frameCount;
                if (value is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)value).seconds;
                if (value is WaitForSecondsRealtime) co.resumeAt = Time.unscaledTime + ((WaitForSecondsRealtime)value).seconds;
                return;
            }
        }
        static void Finish(Coroutine co) { co.done = true; co.owner.coroutines.Remove(co); }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, t <= 0f ? float.NegativeInfinity : Time.time + t)); }
        // Destroys the queued objects from index `from` on whose time has come by `upTo`.
        static void ProcessDestroyQueue(int from, float upTo)
        {
            foreach (var item in destroyQueue.Skip(from).ToArray())
            {
                if (item.Value > upTo + 1e-5f) continue;
                destroyQueue.Remove(item);
                if (item.Key) DestroyNow(item.Key);
            }
        }
        internal static void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            if (go != null)
            {
                var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
                if (go.activeInHierarchy && !go.isAsset)
                    foreach (var g in all) foreach (var c in g.components.ToArray()) if (c is Behaviour b) SendDisable(b);
                foreach (var g in all) foreach (var c in g.components.ToArray()) if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (var g in all) MarkDestroyed(g);
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                if (comp is Behaviour b) SendDisable(b);
                if (comp.awoken) Send(comp, "OnDestroy");
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                if (comp is MonoBehaviour mb) { mb.coroutines.Clear(); mb.invokes.Clear(); }
                return;
            }
            obj.destroyed = true;
        }
        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) { c.destroyed = true; if (c is MonoBehaviour mb) { mb.coroutines.Clear(); mb.invokes.Clear(); } }
            GameObject.sceneObjects.Remove(go);
        }

        // ---- messages by reflection ----
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == argCount && !mi.IsGenericMethodDefinition);
                if (m != null) break;
            }
            methods[key] = m;
            return m;
        }
        internal static void Send(Component c, string name) { Invoke(c, name, null, false); }
        /// <summary>Calls a message on a component; with allowArg, a method taking one argument gets it. Returns whether a receiver was found.</summary>
        internal static bool Invoke(Component c, string name, object arg, bool allowArg)
        {
            MethodInfo m = allowArg ? FindMethod(c.GetType(), name, 1) : null;
            object[] args = null;
            if (m != null && arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) m = null;
            if (m != null) args = new[] { arg };
            else m = FindMethod(c.GetType(), name, 0);
            if (m == null) return false;
            Call(c, m, args);
            return true;
        }
        static void Call(Component c, MethodInfo m, object[] args)
        {
            try
            {
                var result = m.Invoke(c, args);
                // Here any message that returns an IEnumerator starts a coroutine, Update
                // included, while Unity accepts the coroutine form only for some messages such as
                // Start and rejects it for Update.
                if (result is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }
        internal static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Application.LoadLevel(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Application.LoadLevelAsync(sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Application.LoadLevelAsync(sceneName); }
    }
}
