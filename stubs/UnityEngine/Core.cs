// Stand-in for the rest of Unity's core API that the scripts call: logging, files, JSON,
// attributes, camera, animator, audio, materials and events. It is not Unity. Nothing here draws or
// plays a sound: the parts that would keep what is set on them, for a host or a test to read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        /// <summary>
        /// Draws nothing in this stub, while Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GhostGame");

        /// <summary>
        /// Settable here, while in Unity this property is read-only.
        /// </summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(path); return path; }
            set => path = value;
        }
    }

    /// <summary>Kept as key=value lines in persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Read().TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        /// <summary>
        /// Each call reads and rewrites the whole file at once, while Unity holds preferences in
        /// memory and writes them to platform storage on PlayerPrefs.Save or when the application
        /// quits.
        /// </summary>
        public static void SetFloat(string key, float value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value.ToString(CultureInfo.InvariantCulture);
            File.WriteAllLines(FilePath, prefs.Select(p => $"{p.Key}={p.Value}"));
        }
    }

    /// <summary>Public and [SerializeField] fields only, enums as numbers.</summary>
    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            /// <summary>
            /// Fields of classes without [Serializable], and Dictionary fields, are written here
            /// too, while Unity's JsonUtility skips both.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type type) => type
                .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization serialization)
            {
                JsonProperty property = base.CreateProperty(member, serialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json) =>
            JsonConvert.DeserializeObject<T>(json, settings) ?? throw new ArgumentException("JSON parse error: the document is empty.");
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeReference : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8f) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class MultilineAttribute : Attribute { public MultilineAttribute(int lines = 3) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    /// <summary>An orthographic camera; aspect comes from Screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public int cullingMask = -1;
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>
        /// Takes the first enabled camera in hierarchy order here, while Unity returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled);

        /// <summary>
        /// Ignores the camera's rotation, unlike Unity, so the result holds only for an unrotated
        /// camera looking along +z.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(
            (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect, (p.y / Screen.height * 2f - 1f) * orthographicSize, p.z);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3((d.x / (orthographicSize * aspect) + 1f) / 2f * Screen.width, (d.y / orthographicSize + 1f) / 2f * Screen.height, d.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward);
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public bool flipX;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every source that played, in order, for a host or a test to read.</summary>
        public static readonly List<AudioSource> played = new List<AudioSource>();
        public bool playOnAwake = true, isPlaying;
        public AudioClip clip;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public float pitch = 1f, volume = 1f;

        public void Play()
        {
            // isPlaying stays true here once set, while Unity's turns false when the clip ends.
            isPlaying = true;
            played.Add(this);
        }
    }

    public class Material : Object
    {
        public readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public Material() { }
        public Material(Material source) { name = source.name; values = new Dictionary<string, float>(source.values); }
        public void SetInt(string name, int value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public int GetInt(string name) => (int)values[name];
        public float GetFloat(string name) => values[name];
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true, interactable = true;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        /// <summary>
        /// Accepts any name and returns true here, while Unity returns false for a name that is not
        /// an exposed parameter of the mixer.
        /// </summary>
        public bool SetFloat(string name, float value) { floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) => floats.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Runtime listeners, and persistent ones as a scene or prefab holds them: Instantiate points
    /// a persistent listener on a prefab's part at the copy's part and drops runtime listeners.
    /// </summary>
    public abstract class UnityEventBase
    {
        internal List<Delegate> persistent = new List<Delegate>();
        protected readonly List<Delegate> calls = new List<Delegate>();

        internal UnityEventBase Clone(IDictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(d => d.Target != null && map.TryGetValue(d.Target, out object t)
                ? Delegate.CreateDelegate(d.GetType(), t, d.Method) : d).ToList();
            return copy;
        }

        protected List<Delegate> All() => persistent.Concat(calls).ToList();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        /// <summary>For a host: a listener as the editor would save it in a scene or prefab.</summary>
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);
        public void Invoke() { foreach (UnityAction call in All()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in All()) call(arg0); }
    }
}
