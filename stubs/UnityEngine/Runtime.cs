/*
 * Stand-in for Unity (not Unity itself): the frame loop and what rides on it. Messages by
 * reflection (Awake, OnEnable, OnDisable, Start, Update, OnMouseDown, OnMouseUp), coroutines,
 * activation, Destroy and Instantiate, animation, the pointer and keys, Physics2D.OverlapPoint,
 * scene loading, PlayerPrefs and the log. Engine is the host's way in: it registers scene
 * builders, sets the screen, moves and presses the pointer, presses keys and runs frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;
        internal string name;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// Only these two keys exist, while Unity's KeyCode names every key and mouse button.
    /// </summary>
    public enum KeyCode { None, Escape }

    public static class Input
    {
        internal static Vector3 pointer;
        internal static bool held, down, up;
        internal static KeyCode key;
        public static Vector3 mousePosition => pointer;
        /// <summary>
        /// Only button 0 is tracked. Buttons 1 and 2 always read as up, while Unity reports them.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetKeyDown(KeyCode k) => key == k && k != KeyCode.None;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen keeps these sizes until Engine.SetScreen changes them, while in Unity they
        /// follow the real window or display.
        /// </summary>
        public static int width { get; internal set; } = 480;
        public static int height { get; internal set; } = 854;
    }

    public static class Physics2D
    {
        /// <summary>An enabled collider on an active object that holds the point; of several, the nearest (lowest z).</summary>
        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D found = null;
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    // Only BoxCollider2D counts and no layer mask is applied, while Unity's
                    // OverlapPoint finds every kind of 2D collider.
                    if (c is BoxCollider2D box && box.isActiveAndEnabled && box.Holds(point)
                        && (found == null || box.transform.position.z < found.transform.position.z)) found = box;
                }
            }
            return found;
        }
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);
        public static void LogError(object message)
        {
            Engine.Errors.Add(message.ToString());
            Console.Error.WriteLine("error: " + message);
        }
    }

    public static class Application
    {
        /// <summary>Loads the scene at the end of this frame.</summary>
        public static void LoadLevel(string name) { Engine.pendingScene = name; }
        public static AsyncOperation LoadLevelAsync(string name) => Engine.pendingAsync = new AsyncOperation { scene = name };
        public static void Quit() { Engine.quit = true; }
    }

    /// <summary>Lasts across runs in a plain text file, key TAB value a line: $PLAYERPREFS_FILE, by default playerprefs.txt in the working folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        internal static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
                return values;
            }
        }
        internal static void Forget() { values = null; }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (var pair in Values) lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }
        /// <summary>
        /// Values are stored as text, so GetInt reads back a number saved with SetString, and
        /// GetString reads one saved with SetInt. Unity keeps each value's type and returns the
        /// default for a getter of the other type.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Each set rewrites the whole file at once, while Unity writes PlayerPrefs to disk
            // only on Save or when the application quits.
            Save();
        }
        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building, pendingDown, pendingUp;
        static KeyCode pendingKey;
        static GameObject mouseTarget;
        internal static string pendingScene;
        internal static AsyncOperation pendingAsync;

        /// <summary>Seconds of game time a frame, at timeScale 1.</summary>
        public static float frameTime = 1f / 60f;
        public static bool quit;
        public static string sceneName { get; private set; }
        public static readonly List<string> Errors = new List<string>();
        public static event Action<string> SceneLoaded;
        public static IEnumerable<GameObject> Objects => objects;

        public static void Register(string scene, Action build) { builders[scene] = build; }
        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }
        public static void PointerMove(float x, float y) { Input.pointer = new Vector3(x, y); }
        public static void PointerDown() { pendingDown = true; }
        public static void PointerUp() { pendingUp = true; }
        public static void KeyDown(KeyCode key) { pendingKey = key; }

        /// <summary>Clears every object, the time, the input and the loaded PlayerPrefs (it is read again from its file).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) MarkDestroyed(go);
            objects.Clear(); routines.Clear(); destroyQueue.Clear(); kept.Clear(); builders.Clear(); Errors.Clear();
            SceneLoaded = null;
            pendingScene = null; pendingAsync = null; mouseTarget = null; quit = false; building = false;
            Time.time = 0; Time.frameCount = 0; Time.timeScale = 1f;
            Input.held = Input.down = Input.up = pendingDown = pendingUp = false;
            Input.key = pendingKey = KeyCode.None;
            PlayerPrefs.Forget();
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / frameTime - 1e-4); n > 0 && !quit; n--) Frame();
        }

        public static void LoadScene(string name)
        {
            if (!builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered");
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !kept.Contains(go) && !go.destroyed) DestroyNow(go);
            }
            HashSet<GameObject> before = new HashSet<GameObject>(objects);
            sceneName = name;
            Build(builders[name]);
            foreach (GameObject go in objects.ToArray())
            {
                if (!before.Contains(go) && go.transform.parent == null && go.activeInHierarchy) Propagate(go, true);
            }
            SceneLoaded?.Invoke(name);
        }

        /// <summary>Builds objects without messages; they wake when the build ends.</summary>
        static void Build(Action build)
        {
            bool was = building;
            building = true;
            try { build(); }
            finally { building = was; }
        }

        public static void Frame()
        {
            Time.frameCount++;
            routines.RemoveAll(c => c.done);
            // deltaTime is the fixed frameTime times timeScale, the same every frame, while in
            // Unity it is the time measured since the last frame. At the default 1/60 and a
            // timeScale of 0.5, each frame adds 1/120 s to Time.time.
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.down = pendingDown;
            Input.up = pendingUp;
            Input.key = pendingKey;
            if (pendingDown) Input.held = true;
            if (pendingUp) Input.held = false;
            pendingDown = pendingUp = false;
            pendingKey = KeyCode.None;

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            MouseMessages();
            // No FixedUpdate or LateUpdate pass exists, so a script's methods of those names are
            // never called, unlike in Unity.
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.isActiveAndEnabled) Send(mb, "Update");
            }
            foreach (Coroutine c in routines.ToArray())
            {
                if (!c.done && !(c.wait is WaitForEndOfFrame) && Ready(c)) Step(c);
            }
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Animation a && a.isActiveAndEnabled) a.player.Step(a, Time.deltaTime);
                    else if (c is Animator an && an.isActiveAndEnabled) an.player.Step(an, Time.deltaTime);
                }
            }
            foreach (Coroutine c in routines.ToArray())
            {
                if (!c.done && c.wait is WaitForEndOfFrame) Step(c);
            }
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.due <= Time.time + 1e-6f)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.obj);
                }
            }
            if (pendingAsync != null)
            {
                // progress climbs by 0.1 a frame up to 0.9, whatever the scene holds. Once it is
                // at 0.9 with activation allowed, the scene loads later in the same frame. In
                // Unity, progress follows the actual loading work.
                pendingAsync.progress = Math.Min(0.9f, pendingAsync.progress + 0.1f);
                if (pendingAsync.progress >= 0.9f && pendingAsync.allowSceneActivation)
                {
                    pendingAsync.progress = 1f;
                    pendingAsync.isDone = true;
                    pendingScene = pendingAsync.scene;
                    pendingAsync = null;
                }
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        /// <summary>
        /// Only OnMouseDown and OnMouseUp are sent, while Unity also sends OnMouseDrag,
        /// OnMouseUpAsButton, OnMouseEnter, OnMouseOver and OnMouseExit.
        /// </summary>
        static void MouseMessages()
        {
            Camera cam = Camera.main;
            if (Input.down && cam != null)
            {
                mouseTarget = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(Input.pointer))?.gameObject;
                if (mouseTarget != null) SendAll(mouseTarget, "OnMouseDown");
            }
            if (Input.up)
            {
                if (mouseTarget != null) SendAll(mouseTarget, "OnMouseUp");
                mouseTarget = null;
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb) list.Add(mb);
                }
            }
            return list;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return c.frame < Time.frameCount && Time.time >= c.resumeAt - 1e-5f;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return c.frame < Time.frameCount;
            }
        }

        #region messages
        static MethodInfo Method(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name + withArg), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == (withArg ? 1 : 0)) found = m;
                }
            }
            return methods[(type, name + withArg)] = found;
        }

        internal static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Method(mb.GetType(), name, arg != null);
            if (m == null && arg != null) m = Method(mb.GetType(), name, false);
            if (m == null) return;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        static void SendAll(GameObject go, string name)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Send(mb, name);
            }
        }

        internal static void SendEvent(GameObject go, AnimationEvent e)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed) Send(mb, e.functionName, e.intParameter);
            }
        }

        static void Report(Exception e)
        {
            Errors.Add(e.ToString());
            Console.Error.WriteLine("exception: " + e);
        }
        #endregion

        #region coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (mb.destroyed || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + mb.gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = mb, routine = routine };
            mb.routines.Add(c);
            routines.Add(c);
            Step(c);
            return c;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Method(mb.GetType(), name, value != null);
            Coroutine c = StartCoroutine(mb, (IEnumerator)m?.Invoke(mb, value != null ? new[] { value } : null));
            if (c != null) c.name = name;
            return c;
        }

        static void Step(Coroutine c)
        {
            c.frame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more || c.done)
            {
                c.done = true;
                c.owner.routines.Remove(c);
                routines.Remove(c);
                return;
            }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        static void StopRoutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in mb.routines) routines.Remove(c);
            mb.StopAllCoroutines();
        }
        #endregion

        #region activation
        internal static void Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
            InitSerialized(c);
            if (!building && go.activeInHierarchy) Activate(c);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value) return;
            bool was = go.activeInHierarchy;
            go.active = value;
            ActiveChanged(go, was);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (!building && was != go.activeInHierarchy) Propagate(go, !was);
        }

        static void Propagate(GameObject go, bool now)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || go.activeInHierarchy != now) continue;
                if (now) Activate(c);
                else Deactivate(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.active) Propagate(child.gameObject, now);
            }
        }

        static void Activate(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                if (mb.isActiveAndEnabled) Send(mb, "OnEnable");
            }
            else if (c is Behaviour b && b.isEnabled) b.OnActivate();
        }

        static void Deactivate(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.isEnabled) Send(mb, "OnDisable");
                StopRoutines(mb);
            }
            else if (c is Behaviour b && b.isEnabled) b.OnDeactivate();
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (building || b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (b is MonoBehaviour mb)
            {
                if (b.isEnabled && !mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                Send(mb, b.isEnabled ? "OnEnable" : "OnDisable");
            }
            else if (b.isEnabled) b.OnActivate();
            else b.OnDeactivate();
        }

        /// <summary>Unity's serializer gives public and [SerializeField] lists, arrays, strings and
        /// serializable classes of a script an empty value where the script leaves them null.</summary>
        static void InitSerialized(Component c)
        {
            if (c.GetType().Assembly == typeof(Engine).Assembly) return;
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
        }

        static bool Serialized(FieldInfo f) => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
            && !(f.FieldType.IsArray && f.FieldType.GetArrayRank() > 1);
        #endregion

        #region objects
        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object is added without notice, and LoadScene keeps only root objects, so
            // the child still goes with its root. Unity logs a warning that DontDestroyOnLoad
            // works only for root GameObjects.
            if (go != null) kept.Add(go);
        }

        /// <summary>At the end of the frame, or after the delay.</summary>
        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            destroyQueue.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            // No OnDestroy message is sent to the scripts of a destroyed object or component,
            // while Unity calls OnDestroy on scripts that have been awoken.
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Propagate(go, false);
                go.transform.parent?.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.isActiveAndEnabled) Send(mb, "OnDisable");
                    StopRoutines(mb);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            kept.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) StopRoutines(mb);
            }
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
        }

        /// <summary>Clones the whole hierarchy with its components; references that led into the
        /// original (fields, arrays, lists) point at their clones, and assets stay shared.</summary>
        internal static T Instantiate<T>(T original) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("Instantiate: not a GameObject or component");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = null;
            Build(() =>
            {
                clone = CloneTree(src, map);
                clone.name = src.name + "(Clone)";
                clone.transform.localPosition = src.transform.position;
                clone.transform.localScale = src.transform.lossyScale;
                foreach (var pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                }
            });
            if (!building && clone.activeInHierarchy) Propagate(clone, true);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name) { tag = src.tag, active = src.active };
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localScale = src.transform.localScale;
            dst.transform.localEulerAngles = src.transform.localEulerAngles;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = dst;
                dst.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject d = CloneTree(child.gameObject, map);
                d.transform.parentTransform = dst.transform;
                dst.transform.children.Add(d.transform);
            }
            return dst;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engineType = src.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool copy = t == typeof(Behaviour) ? f.Name == nameof(Behaviour.isEnabled)
                        : t != typeof(MonoBehaviour) && !f.IsNotSerialized && (engineType || Serialized(f));
                    if (copy) f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o:
                    return map.TryGetValue(o, out Object n) ? n : o;
                case Array a:
                    Array copy = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                    return copy;
                case IList list when v.GetType().IsGenericType:
                    IList l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object x in list) l.Add(Remap(x, map));
                    return l;
                case IDictionary d:
                    IDictionary dict = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in d) dict[e.Key] = e.Value;
                    return dict;
                // An instance of a serializable class held in a field is returned as it is, so the
                // clone and the original share one object, while Unity's Instantiate gives the
                // clone its own copy.
                default:
                    return v;
            }
        }
        #endregion
    }
}
