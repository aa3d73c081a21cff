// Stand-in for Unity's player loop and scene manager (UnityEngine, UnityEngine.SceneManagement), and
// EngineHost: the host's controls that Unity has no API for (build scenes, run frames, press keys,
// send contacts). No physics step, no rendering, no animation or audio playback: the host delivers
// contacts and animation events as messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal sealed class SceneData
        {
            public string name;
            public bool loaded;
        }

        internal sealed class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
        }

        public const float FrameTime = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        static readonly List<(Object target, double due)> destroyQueue = new List<(Object, double)>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseDown;
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        static bool mouseNext;
        static int building;
        static string pendingScene;

        internal static SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", loaded = true };
        internal static SceneData activeScene = new SceneData { name = "", loaded = true };
        internal static double time;
        internal static int frameCount;

        /// <summary>Every line the game logged, in order.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The texture the last Cursor.SetCursor chose.</summary>
        public static Texture2D CurrentCursor { get; internal set; }

        static partial void ResetPackages();

        /// <summary>Forgets every object, scene builder, resource, layer and setting: a fresh engine.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) MarkDestroyed(go);
            objects.Clear();
            sceneBuilders.Clear();
            resources.Clear();
            layers.Clear();
            destroyQueue.Clear();
            pendingAwake.Clear();
            coroutines.Clear();
            invokes.Clear();
            keysDown.Clear();
            keysNext.Clear();
            mouseDown = mouseNext = false;
            building = 0;
            pendingScene = null;
            DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", loaded = true };
            activeScene = new SceneData { name = "", loaded = true };
            time = 0;
            frameCount = 0;
            Time.timeScale = 1f;
            Log.Clear();
            QuitRequested = false;
            CurrentCursor = null;
            Screen.fullScreen = false;
            SceneManager.ClearHandlers();
            PlayerPrefs.Forget();
            Random.Reset();
            ResetPackages();
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
        }

        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        public static void RegisterResource(string path, Object asset) => resources[path] = asset;

        internal static Object FindResource(string path) => resources.TryGetValue(path, out Object o) ? o : null;

        /// <summary>Names the layers in index order, as the project's tag manager would.</summary>
        public static void NameLayers(params string[] names)
        {
            for (int i = 0; i < names.Length; i++) layers[names[i]] = i;
        }

        internal static int LayerIndex(string name) => layers.TryGetValue(name, out int i) ? i : -1;

        /// <summary>Builds a prefab: its objects are in no scene, never awake and are only copied.</summary>
        public static GameObject MakePrefab(Func<GameObject> build)
        {
            BeginBuild();
            GameObject root = build();
            foreach (GameObject g in Hierarchy(root))
            {
                g.isAsset = true;
                objects.Remove(g);
                pendingAwake.RemoveAll(c => c.gameObject == g);
            }
            EndBuild();
            return root;
        }

        /// <summary>Attaches a state machine behaviour to one of the animator's states.</summary>
        public static void AddStateBehaviour(Animator animator, string state, StateMachineBehaviour behaviour)
        {
            animator.AddBehaviour(state, behaviour);
        }

        /// <summary>The key counts as pressed down during the next frame.</summary>
        public static void PressKey(KeyCode key) => keysNext.Add(key);

        /// <summary>The left mouse button counts as pressed down during the next frame.</summary>
        public static void Click() => mouseNext = true;

        public static void Touch(GameObject a, GameObject b) => Contact(a, b, true);

        public static void Untouch(GameObject a, GameObject b) => Contact(a, b, false);

        static void Contact(GameObject a, GameObject b, bool enter)
        {
            Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
            // Contacts are sent even when neither object has a Rigidbody2D, or when an object has
            // no Collider2D at all; in Unity, 2D contact messages need a collider on each object
            // and a Rigidbody2D on at least one of them.
            bool trigger = (ca != null && ca.isTrigger) || (cb != null && cb.isTrigger);
            string message = (trigger ? "OnTrigger" : "OnCollision") + (enter ? "Enter2D" : "Exit2D");
            Deliver(a, message, trigger ? cb : new Collision2D(b));
            Deliver(b, message, trigger ? ca : new Collision2D(a));
        }

        /// <summary>To the collider's object and, as in Unity, to its rigidbody's object above it.</summary>
        static void Deliver(GameObject target, string message, object argument)
        {
            // Only the inactive side is skipped, so the active object still gets its message; in
            // Unity an inactive object's collider takes part in no contact, so neither side would
            // be told.
            if (!target.activeInHierarchy) return;
            GameObject body = target.GetComponentInParent<Rigidbody2D>()?.gameObject;
            foreach (GameObject receiver in body != null && body != target ? new[] { target, body } : new[] { target })
                foreach (Component c in receiver.components.ToList())
                    if (c is MonoBehaviour) CallMessage(c, message, argument);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        /// <summary>One pass of the player loop.</summary>
        public static void Frame()
        {
            frameCount++;
            // Each frame advances a fixed 0.02 seconds times timeScale, unlike Unity, where
            // deltaTime follows the real time the last frame took.
            Time.deltaTime = FrameTime * Time.timeScale;
            time += Time.deltaTime;
            keysDown.Clear();
            keysDown.UnionWith(keysNext);
            keysNext.Clear();
            mouseDown = mouseNext;
            mouseNext = false;

            foreach (MonoBehaviour m in Running().ToList())
            {
                if (m.started || !IsRunning(m)) continue;
                m.started = true;
                CallMessage(m, "Start", null);
            }
            // FixedUpdate runs exactly once per frame here, just before Update; Unity runs it as
            // many times as whole fixed steps fit into the elapsed time, which may be zero or
            // several times in one frame.
            Broadcast("FixedUpdate");
            Broadcast("Update");
            foreach (Animator animator in Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Animator>().ToList())
                if (animator.enabled) animator.UpdateState();

            foreach (PendingInvoke invoke in invokes.Where(i => i.due <= time + 1e-6).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.owner) CallMessage(invoke.owner, invoke.method, null);
            }
            foreach (Coroutine c in coroutines.ToList())
                if (c.lastFrame < frameCount && c.Ready) c.Step();
            coroutines.RemoveAll(c => c.done);

            Broadcast("LateUpdate");
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach (Component c in Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList())
            {
                try
                {
                    if (c is AudioSource audio && audio.enabled) audio.Tick(FrameTime);
                    if (c is Video.VideoPlayer video && video.enabled) video.Tick(FrameTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            FlushDestroys();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name);
                FlushDestroys();
            }
        }

        static void FlushDestroys()
        {
            foreach (var entry in destroyQueue.Where(d => d.due <= time + 1e-6).ToList())
            {
                destroyQueue.Remove(entry);
                DestroyNow(entry.target);
            }
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>();
        }

        static bool IsRunning(MonoBehaviour m) => !m.destroyed && m.awoken && m.enabled && m.gameObject.activeInHierarchy;

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour m in Running().ToList())
                if (m.started && IsRunning(m)) CallMessage(m, message, null);
        }

        internal static List<GameObject> Live() => objects.Where(g => !g.destroyed).ToList();

        internal static List<GameObject> Hierarchy(GameObject root)
        {
            var list = new List<GameObject> { root };
            foreach (Transform child in root.transform.children.ToList()) list.AddRange(Hierarchy(child.gameObject));
            return list;
        }

        internal static SceneData SceneForNewObjects => activeScene;

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Added(Component component)
        {
            if (building > 0) pendingAwake.Add(component);
            else if (component.gameObject.activeInHierarchy) Wake(component);
        }

        static void Wake(Component component)
        {
            if (component.awoken || component.destroyed) return;
            component.awoken = true;
            if (!(component is Behaviour)) return;
            CallMessage(component, "Awake", null);
            if (((Behaviour)component).enabled && !component.destroyed && component.gameObject.activeInHierarchy)
                CallMessage(component, "OnEnable", null);
        }

        internal static void Activated(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (!c.awoken) Wake(c);
                else if (c is Behaviour b && b.enabled) CallMessage(c, "OnEnable", null);
            }
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (c is Behaviour b && b.enabled && c.awoken) CallMessage(c, "OnDisable", null);
                if (c is MonoBehaviour m) StopRoutines(m);
            }
        }

        static void StopRoutines(MonoBehaviour m)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == m)) c.done = true;
        }

        static void BeginBuild() => building++;

        static void EndBuild()
        {
            if (--building > 0) return;
            List<Component> woken = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (Component c in woken)
                if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
        }

        internal static void Destroy(Object target, float delay)
        {
            if (ReferenceEquals(target, null)) return;
            destroyQueue.Add((target, time + delay));
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                foreach (GameObject g in Hierarchy(go).AsEnumerable().Reverse())
                {
                    foreach (Component c in g.components.ToList()) RemoveComponent(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (target is Component c)
            {
                RemoveComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                target.destroyed = true;
            }
        }

        static void RemoveComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.awoken && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) CallMessage(c, "OnDisable", null);
            if (c.awoken && c is Behaviour) CallMessage(c, "OnDestroy", null);
            if (c is MonoBehaviour m)
            {
                StopRoutines(m);
                invokes.RemoveAll(i => i.owner == m);
            }
            c.destroyed = true;
        }

        internal static void RequestLoad(string name) => pendingScene = name;

        static void LoadNow(string name)
        {
            if (!sceneBuilders.TryGetValue(name, out Action build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            activeScene.loaded = false;
            foreach (GameObject root in Live().Where(g => g.transform.parent == null && g.sceneData != DontDestroyScene))
                DestroyNow(root);
            activeScene = new SceneData { name = name, loaded = true };
            BeginBuild();
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            EndBuild();
            SceneManager.RaiseLoaded(new Scene(activeScene));
        }

        internal static T Instantiate<T>(T original, Action<GameObject> place) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            BeginBuild();
            GameObject copy = CopyObject(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) Fields.Copy(from, (Component)pair.Value, map);
            place?.Invoke(copy);
            EndBuild();
            return (T)map[original];
        }

        static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.SetActiveQuiet(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(clone);
                pendingAwake.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
                CopyObject(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        internal static void CallMessage(Component target, string message, object argument)
        {
            MethodInfo method = FindMethod(target.GetType(), message);
            if (method == null) return;
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? null : new[] { Convert(argument, parameters[0].ParameterType) };
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        static object Convert(object value, Type type)
        {
            if (value is string s && type != typeof(string) && type != typeof(object))
                return System.Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
            return value;
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            methodCache[(type, name)] = found;
            return found;
        }

        internal static void Write(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Read-only and fixed at 0.02 here, while Unity lets scripts set fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime => EngineHost.FrameTime;
        public static float time => (float)EngineHost.time;
        public static float timeScale { get; set; } = 1f;
    }

    public static class Application
    {
        /// <summary>Writes PlayerPrefs, as Unity does at quitting, and ends the host's loop.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            // No OnApplicationQuit message reaches any script here, unlike Unity, which sends it
            // before quitting; only RunFrames stops on this flag, so a direct Frame call still
            // runs.
            EngineHost.QuitRequested = true;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// A null message adds a null entry to Log and prints an empty line, unlike Unity, which
        /// logs the word Null.
        /// </summary>
        public static void Log(object message) => EngineHost.Write(message?.ToString());
        public static void LogWarning(object message) => EngineHost.Write("Warning: " + message);
        public static void LogError(object message) => EngineHost.Write("Error: " + message);
        public static void LogException(Exception exception) => EngineHost.Write($"{exception.GetType().Name}: {exception.Message}\n{exception.StackTrace}");
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly EngineHost.SceneData data;

        internal Scene(EngineHost.SceneData data) { this.data = data; }

        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(EngineHost.activeScene);

        /// <summary>Queued: the load happens at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => EngineHost.RequestLoad(sceneName);

        internal static void RaiseLoaded(Scene scene)
        {
            foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    handler(scene, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void ClearHandlers() => sceneLoaded = null;
    }
}
