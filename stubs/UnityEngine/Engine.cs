// Stand-in for Unity's player loop, scenes, time and input. It is not Unity: a host drives it with
// Engine.Run at a fixed 60 frames a second, names its scenes with Engine.AddScene and builds their
// objects in code when they load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(double at, Action resume)> timers = new List<(double, Action)>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int building;
        static bool stepping;
        internal static double now;
        internal static Scene activeScene;

        /// <summary>Clears every object, scene, timer and setting, for a new run.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots) MarkDestroyed(root);
            roots.Clear(); scenes.Clear(); doomed.Clear(); coroutines.Clear(); timers.Clear(); loads.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            Input.Reset();
            now = 0; Time.time = 0; Time.timeScale = 1f; Time.frameCount = 0;
            activeScene = default; stepping = false;
        }

        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>Runs build, then Awake on what it made, as a scene's objects wake once all are set up.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0) foreach (GameObject root in roots.ToList()) AwakeTree(root);
        }

        /// <summary>A prefab: an object outside every scene, which only Instantiate copies.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var go = new GameObject(name);
            roots.Remove(go);
            go.prefab = true;
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        public static void RunSeconds(float seconds) => Run((int)Math.Round(seconds / FrameTime));

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        static void Step()
        {
            stepping = true;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            now += Time.deltaTime;
            Time.time = (float)now;
            Time.frameCount++;
            List<MonoBehaviour> all = Live<MonoBehaviour>();
            if (Time.timeScale > 0f)
            {
                // FixedUpdate runs exactly once per frame here, while Unity runs it on its own
                // fixed timestep, which can mean zero or several calls in a frame.
                Each(all, "FixedUpdate", m => m.started);
                // Bodies only move by their velocity, with gravity added for non-kinematic 2D
                // bodies, and nothing collides, while Unity's physics also resolves collisions.
                foreach (Rigidbody2D body in Live<Rigidbody2D>())
                {
                    if (!body.isKinematic) body.velocity += Physics2D.gravity * Time.deltaTime;
                    body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                }
                // 3D bodies get no gravity here, while Unity applies gravity to non-kinematic
                // bodies that use it.
                foreach (Rigidbody body in Live<Rigidbody>()) body.transform.position += body.velocity * Time.deltaTime;
            }
            foreach (MonoBehaviour m in all)
                if (Running(m) && !m.started) { m.started = true; Call(m, "Start"); }
            Each(all, "Update", m => m.started);
            foreach (var timer in timers.Where(t => Due(t.at)).ToList())
            {
                timers.Remove(timer);
                timer.resume();
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.owner.gameObject.live) coroutines.Remove(c);
                else if (c.frame < Time.frameCount && c.Ready()) Advance(c);
            }
            DG.Tweening.DOTween.Update();
            Each(all, "LateUpdate", m => m.started);
            foreach (AsyncOperation op in loads.ToList())
            {
                if (!op.allowSceneActivation) { op.progress = 0.9f; continue; }
                loads.Remove(op);
                LoadScene(op.scene);
                op.progress = 1f;
                op.isDone = true;
            }
            foreach (var d in doomed.Where(d => Due(d.at)).ToList())
            {
                doomed.Remove(d);
                DestroyNow(d.obj);
            }
            Input.down.Clear();
            stepping = false;
        }

        // Frame times add up in steps of 1/60, so a wait ends on the frame that reaches it.
        internal static bool Due(double at) => now + 1e-6 >= at;

        static bool Running(MonoBehaviour m) => m.enabled && m.gameObject.live;

        static void Each(List<MonoBehaviour> all, string method, Func<MonoBehaviour, bool> when)
        {
            foreach (MonoBehaviour m in all)
                if (Running(m) && when(m)) Call(m, method);
        }

        // Lifecycle methods are found whether private, protected or virtual, in base classes too.
        static void Call(MonoBehaviour m, string name)
        {
            // Call is reached only for Awake, Start, FixedUpdate, Update, LateUpdate and
            // OnDestroy, so OnEnable and OnDisable never run through it, while Unity sends both as
            // objects and components switch on and off.
            Type type = m.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = method;
            }
            // A Start that returns IEnumerator is only invoked here, so its body never runs, while
            // Unity runs such a Start as a coroutine.
            try { method?.Invoke(m, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static void AwakeTree(GameObject go)
        {
            if (building > 0 || !go.live) return;
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
                if (!m.awoken && !m.destroyed) { m.awoken = true; Call(m, "Awake"); }
            foreach (Transform child in go.transform.children.ToList()) AwakeTree(child.gameObject);
        }

        internal static List<T> Live<T>()
        {
            var list = new List<T>();
            foreach (GameObject root in roots.ToList()) Collect(root, list);
            return list;
        }

        static void Collect<T>(GameObject go, List<T> list)
        {
            if (!go.activeSelf || go.destroyed) return;
            list.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, list);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) doomed.Add((obj, now + t));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            // An asset, such as a material, only becomes null.
            if (!(obj is GameObject || obj is Component)) { obj.destroyed = true; return; }
            if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            foreach (MonoBehaviour m in Tree(go).Where(m => m.awoken)) Call(m, "OnDestroy");
            go.transform.SetParent(null);
            roots.Remove(go);
            MarkDestroyed(go);
        }

        static IEnumerable<MonoBehaviour> Tree(GameObject go) =>
            go.components.OfType<MonoBehaviour>().Concat(go.transform.children.SelectMany(c => Tree(c.gameObject))).ToList();

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original is Material material) return new Material(material);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = (original as GameObject) ?? ((Component)original).gameObject;
            GameObject copy = Clone(source, parent, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            AwakeTree(copy);
            return (Object)map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            {
                layer = source.layer, hideFlags = source.hideFlags, activeSelf = source.activeSelf
            };
            go.transform.SetParent(parent, false);
            go.transform.CopyFrom(source.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform))) map[c] = go.AddRaw(c.GetType());
            foreach (Transform child in source.transform.children) Clone(child.gameObject, go.transform, map);
            return go;
        }

        // Public and [SerializeField] fields are copied, as Unity serializes them; the stand-ins'
        // own components copy all their fields. References into the prefab point at the copy.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t.Assembly != typeof(Engine).Assembly && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    // Lists and plain serializable objects pass by reference here, so the copy
                    // shares them with the prefab, while Unity's serialization gives each copy its
                    // own.
                    object value = f.GetValue(from);
                    if (value is Events.UnityEventBase e) value = e.Clone(map);
                    else if (value != null && map.TryGetValue(value, out object mapped)) value = mapped;
                    f.SetValue(to, value);
                }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            if (!c.routine.MoveNext()) { coroutines.Remove(c); return; }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w) c.until = now + w.seconds;
        }

        internal static void After(float seconds, Action resume) => timers.Add((now + seconds, resume));

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        internal static void LoadScene(int index)
        {
            foreach (GameObject root in roots.Where(r => !r.kept).ToList()) DestroyNow(root);
            activeScene = new Scene { name = scenes[index].name, buildIndex = index };
            Build(scenes[index].build);
        }

        // As in Unity, a scene asked for during a frame loads at that frame's end; one asked for
        // between frames, where the host's input comes, loads at once.
        internal static void LoadSceneAtFrameEnd(int index)
        {
            if (stepping) LoadSceneAsync(index);
            else LoadScene(index);
        }

        internal static AsyncOperation LoadSceneAsync(int index)
        {
            var op = new AsyncOperation { scene = index };
            loads.Add(op);
            return op;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal int frame;

        /// <summary>
        /// Any other yielded value, including a nested IEnumerator or Coroutine, resumes on the
        /// next frame here, while Unity waits until the nested routine finishes.
        /// </summary>
        internal bool Ready() => wait switch
        {
            WaitForSeconds _ => Engine.Due(until),
            AsyncOperation op => op.isDone,
            _ => true,
        };
    }

    /// <summary>Yielded by a coroutine, or awaited, to wait scaled seconds.</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
        /// <summary>
        /// Unity's WaitForSeconds has no GetAwaiter. Here awaiting one resumes from the timer list,
        /// after Update on the first frame whose scaled time reaches the wait.
        /// </summary>
        public Awaiter GetAwaiter() => new Awaiter(seconds);

        public readonly struct Awaiter : INotifyCompletion
        {
            readonly float seconds;
            public Awaiter(float seconds) { this.seconds = seconds; }
            public bool IsCompleted => false;
            public void OnCompleted(Action continuation) => Engine.After(seconds, continuation);
            public void GetResult() { }
        }
    }

    public class AsyncOperation
    {
        internal int scene;
        public float progress;
        public bool allowSceneActivation = true;
        public bool isDone;
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, time;
        public static float timeScale = 1f;
        public static int frameCount;
    }

    public enum KeyCode { U = 117, F1 = 282, F2 = 283 }

    public class Gyroscope
    {
        public bool enabled;
        public Quaternion attitude = Quaternion.identity;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static Gyroscope gyro { get; private set; } = new Gyroscope();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>For a host: the key reads as pressed down during the next frame.</summary>
        public static void PressKey(KeyCode key) => down.Add(key);

        internal static void Reset()
        {
            down.Clear();
            mousePosition = Vector3.zero;
            gyro = new Gyroscope();
        }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadSceneAtFrameEnd(sceneBuildIndex);
        /// <summary>
        /// A name that was never added gives index -1, so the load throws an
        /// ArgumentOutOfRangeException when it runs, while Unity logs an error and loads nothing.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.LoadSceneAtFrameEnd(Engine.SceneIndex(sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.LoadSceneAsync(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadSceneAsync(Engine.SceneIndex(sceneName));
        public static Scene GetActiveScene() => Engine.activeScene;
    }
}
