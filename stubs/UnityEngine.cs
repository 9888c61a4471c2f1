// Stand-in for the Unity engine, which can't run here: only the members that src/ calls, written from
// those calls, plus Engine, the frame loop that the start (start/Host.cs) and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;

        public string name { get; set; }

        // A destroyed object counts as null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only GameObjects can be copied here: passing a component fails the cast, unlike Unity,
        /// which copies the component's GameObject and returns the matching component.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Copy((GameObject)original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake(copy);
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // A component as original gives null here and Copy fails, whereas Unity returns the
            // copy's matching component.
            GameObject copy = Engine.Copy(original as GameObject);
            Engine.Wake(copy);
            return copy as T;
        }

        public static void Destroy(Object obj)
        {
            // Takes effect at once and accepts only GameObjects, unlike Unity, which also destroys
            // single components and waits until the end of the frame; no OnDisable or OnDestroy is
            // sent.
            GameObject go = (GameObject)obj;
            go.transform.parentTransform?.children.Remove(go.transform);
            foreach (GameObject g in go.Objects(true).ToList())
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                Engine.all.Remove(g);
            }
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Scene().Components<T>().FirstOrDefault();

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        internal bool active = true, keep, prefab;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Add(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                Add(t);
            Engine.all.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal GameObject root => transform.parent == null ? this : transform.parent.gameObject.root;
        // In the scene and not while the start builds it: messages are due.
        internal bool live => !Engine.building && !root.prefab && !destroyed;

        /// <summary>
        /// Deactivating sends no OnDisable, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy && live)
                Engine.Wake(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => Objects(false).Components<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Add(typeof(T));
            if (live && activeInHierarchy && c is MonoBehaviour b)
                Engine.Wake(new[] { b });
            return c;
        }

        public static GameObject Find(string name) => Engine.Scene().FirstOrDefault(g => g.name == name);

        // Public arrays start empty, and public fields of serializable classes as new ones, as Unity's serializer gives
        // them; fields of other classes stay null.
        internal Component Add(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            foreach (FieldInfo f in t.GetFields().Where(f => f.GetValue(c) == null))
                if (f.FieldType.IsArray)
                    f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsSerializable && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            components.Add(c);
            return c;
        }

        // This object and those under it; inactive ones and their children only when asked.
        internal IEnumerable<GameObject> Objects(bool inactive)
        {
            if (!active && !inactive)
                return Enumerable.Empty<GameObject>();
            return new[] { this }.Concat(transform.children.ToList().SelectMany(t => t.gameObject.Objects(inactive)));
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => go.Objects(false).Components<T>().ToArray();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: switching it sends neither OnEnable nor OnDisable, unlike Unity's
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Call { behaviour = this, method = methodName, due = Engine.now + time, rate = repeatRate });

        public void CancelInvoke() => Engine.invokes.RemoveAll(c => ReferenceEquals(c.behaviour, this));

        // Runs to the first yield at once, then a step each frame.
        public void StartCoroutine(IEnumerator routine)
        {
            // The yielded value is never read, so every yield waits exactly one frame whatever it
            // returns, unlike Unity, which honours yield instructions such as WaitForSeconds.
            if (routine.MoveNext())
                Engine.routines.Add((this, routine));
        }

        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => ReferenceEquals(r.Item1, this));
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.Euler(new Vector3());
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        // The world pose stays when the parent changes.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public void Translate(Vector3 translation) => position += TransformDirection(translation);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    public class RectTransform : Transform { }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        // Degrees, turned about z, then x, then y, as Unity does; read back in 0-360.
        public Vector3 eulerAngles
        {
            get
            {
                double ax = Math.Asin(Math.Clamp(-2 * (y * z - w * x), -1, 1));
                double ay = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                double az = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
            }
            set => this = Euler(value);
        }

        static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);

        public static Quaternion Euler(Vector3 euler)
        {
            Quaternion Axis(float angle, float ax, float ay, float az)
            {
                double h = angle * Math.PI / 360;
                float s = (float)Math.Sin(h);
                return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(h));
            }
            return Axis(euler.y, 0, 1, 0) * Axis(euler.x, 1, 0, 0) * Axis(euler.z, 0, 0, 1);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            float sign = dot < 0 ? -1 : 1;
            double angle = Math.Acos(Math.Min(1, Math.Abs(dot)));
            double wa = 1 - t, wb = t;
            if (angle > 1e-5)
            {
                wa = Math.Sin((1 - t) * angle) / Math.Sin(angle);
                wb = Math.Sin(t * angle) / Math.Sin(angle);
            }
            wb *= sign;
            return new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;
        internal bool isPlaying;

        /// <summary>
        /// Only a flag: nothing plays, and isPlaying stays true past the clip's end, unlike Unity.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material
    {
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Renderer : Component
    {
        [NonSerialized] Material own;

        // Each renderer gets its own copy, as in Unity.
        public Material material => own ??= new Material();
    }

    public class Rigidbody : Component
    {
        public float drag;
        public Vector3 velocity;

        /// <summary>
        /// Mass is taken as 1 and the frame time is used, whereas Unity divides by mass and uses
        /// the fixed time step.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public Vector3 rndVelocity;
    }

    public class ParticleAnimator : Component
    {
        public float sizeGrow;
    }

    public enum KeyCode { A, Alpha1, Alpha2, Alpha3, Alpha4 }

    public enum TextAnchor { LowerCenter }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class Time
    {
        /// <summary>
        /// Always 1/60 of a second, whereas Unity's varies with each frame's real length.
        /// </summary>
        public static float deltaTime => Engine.step;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
        // Both ends included.
        public static float Range(float min, float max) => min + (max - min) * random.Next(0x1000001) / 0x1000000;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Resources
    {
        // Prefabs by path, registered by the start.
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static Object Load(string path) => prefabs.GetValueOrDefault(path);
    }

    // Kept in the key=value file that FIREWORKS_PREFS names, by default in the user's home.
    public static class PlayerPrefs
    {
        static string file => Environment.GetEnvironmentVariable("FIREWORKS_PREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fireworks-prefs");

        internal static Dictionary<string, string> Read(string path) => File.Exists(path)
            ? File.ReadLines(path).Where(l => l.Contains('=')).Select(l => l.Split('=', 2)).ToDictionary(p => p[0].Trim(), p => p[1].Trim())
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue) => Read(file).GetValueOrDefault(key, defaultValue);
        public static int GetInt(string key, int defaultValue) => int.Parse(GetString(key, defaultValue.ToString()));
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read(file);
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Application
    {
        public static string version => typeof(Application).Assembly.GetName().Version.ToString(3);

        // Loads at the end of the frame, as Unity does.
        public static void LoadLevel(string name) => Engine.nextLevel = name;
        /// <summary>
        /// Prints the link instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    // Unity's player loop: scenes, messages, Invokes, coroutines and frames.
    public static class Engine
    {
        public const float step = 1f / 60;

        internal class Call
        {
            public MonoBehaviour behaviour;
            public string method;
            public double due;
            public float rate;
        }

        internal static List<GameObject> all = new List<GameObject>();
        internal static List<Call> invokes = new List<Call>();
        internal static List<(MonoBehaviour, IEnumerator)> routines = new List<(MonoBehaviour, IEnumerator)>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static double now;
        internal static bool building;
        internal static string nextLevel;
        // The start's part: builds a scene's objects by name.
        internal static Action<string> build;

        internal static IEnumerable<GameObject> Roots() => all.Where(g => g.transform.parent == null && !g.prefab).ToList();
        internal static IEnumerable<GameObject> Scene() => Roots().SelectMany(g => g.Objects(false));
        internal static IEnumerable<T> Components<T>(this IEnumerable<GameObject> objects) => objects.SelectMany(g => g.components).OfType<T>();

        // A new start: nothing left of the last one.
        internal static void Reset(Action<string> builder)
        {
            all.Clear();
            invokes.Clear();
            routines.Clear();
            keys.Clear();
            now = 0;
            nextLevel = null;
            build = builder;
        }

        // Drops the scene but what DontDestroyOnLoad keeps, builds the next and only then wakes it.
        internal static void LoadLevel(string name)
        {
            foreach (GameObject go in Roots().Where(g => !g.keep))
                Object.Destroy(go);
            building = true;
            build(name);
            building = false;
            foreach (GameObject go in Roots().Where(g => !g.keep))
                Wake(go);
        }

        internal static void Wake(GameObject go) => Wake(go.Objects(false).Components<MonoBehaviour>());

        internal static void Wake(IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                if (b.enabled)
                    Send(b, "OnEnable");
            }
        }

        // Calls a message by name, private ones too; an exception is logged, as in Unity.
        static void Send(MonoBehaviour b, string message)
        {
            try
            {
                b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        // Copies a GameObject with its children and components; references into the original point at the copy's parts.
        internal static GameObject Copy(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute)))
                            f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
            return copy;
        }

        static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name, original.components.Select(c => c.GetType()).ToArray()) { active = original.active };
            map[original] = copy;
            for (int i = 0; i < copy.components.Count; i++)
                map[original.components[i]] = copy.components[i];
            foreach (Transform child in original.transform.children)
            {
                Transform t = Clone(child.gameObject, map).transform;
                t.parentTransform = copy.transform;
                copy.transform.children.Add(t);
            }
            return copy;
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.GetValueOrDefault(o, o);
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Map(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        // One frame: Starts, Updates, physics, due Invokes, coroutines, then a pending scene load.
        public static void Frame()
        {
            List<MonoBehaviour> behaviours = Scene().Components<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => b && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b && b.gameObject.activeInHierarchy))
                Send(b, "Update");
            // Physics runs once a frame after Update and without gravity, whereas Unity steps it
            // at a fixed rate before Update and applies gravity by default.
            foreach (Rigidbody r in Scene().Components<Rigidbody>())
            {
                r.velocity = r.velocity * Math.Max(0, 1 - r.drag * step);
                r.transform.position += r.velocity * step;
            }
            foreach (Call c in invokes.Where(c => c.due <= now + 1e-6).ToList())
            {
                if (!invokes.Contains(c))
                    continue;
                if (c.rate > 0 && c.behaviour)
                    c.due += c.rate;
                else
                    invokes.Remove(c);
                if (c.behaviour)
                    Send(c.behaviour, c.method);
            }
            foreach ((MonoBehaviour, IEnumerator) r in routines.ToList())
                if (routines.Contains(r) && (!r.Item1 || !r.Item2.MoveNext()))
                    routines.Remove(r);
            now += step;
            keys.Clear();
            if (nextLevel != null)
            {
                string level = nextLevel;
                nextLevel = null;
                LoadLevel(level);
            }
        }
    }
}
