// Stand-in for the Unity engine, no rendering and no physics simulation: objects, components, transforms,
// the frame loop (Start, Update, OnDestroy and SendMessage, found by reflection), input, time, sound and the cursor.
// Engine is the host's side of it: the example fills its scene table, loads scenes and runs its frames.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> objects = new();
        public static readonly Dictionary<string, System.Action> scenes = new();
        public static string scene;
        internal static readonly List<(Object target, float at)> destroys = new();

        internal static void Call(object target, string method, params object[] args)
        {
            try {
                target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Debug.Log(e.InnerException); // as Unity logs an exception in a script and goes on
            }
        }

        public static void Load(string name)
        {
            // Loads at once, within the call; Unity's LoadScene finishes loading in the next
            // frame.
            foreach (var o in objects.ToArray()) Kill(o);
            destroys.Clear();
            scene = name;
            scenes[name]();
        }

        public static void Frame()
        {
            // A fixed 1/60 s per frame; Unity measures the real frame time.
            Time.deltaTime = 1 / 60f;
            Time.time += Time.deltaTime;
            var behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            // Awake and OnEnable are never called in this stub; Unity calls both before Start.
            foreach (var b in behaviours.Where(b => b.live && !b.started)) {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours) if (b.live && b.started) Call(b, "Update");
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList()) {
                destroys.Remove(d);
                Kill(d.target);
            }
            Input.Lapse();
        }

        static void Kill(Object target)
        {
            if (!target) return;
            target.destroyed = true;
            if (target is GameObject g) {
                objects.Remove(g);
                foreach (var c in g.components.ToArray()) Kill(c);
                foreach (var child in objects.Where(o => o.transform.parent == g.transform).ToList()) Kill(child);
            } else if (target is Component c) {
                c.gameObject.components.Remove(c);
                Call(c, "OnDestroy");
            }
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;
        public static implicit operator bool(Object o) => o != null && !o.destroyed;
        public static void Destroy(Object target, float t = 0) => Engine.destroys.Add((target, Time.time + t));

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Copies only the object's own components, field by field and without children; Unity
            // clones the whole hierarchy and points references inside it at the copies.
            var clone = new GameObject(original.name + "(Clone)");
            foreach (var c in original.components) {
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : System.Attribute
    {
        public readonly System.Type type;
        public RequireComponent(System.Type type) => this.type = type;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new();
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;
        /// <summary>
        /// The transform is not in components, so GetComponent&lt;Transform&gt;() gives null here;
        /// in Unity it gives the transform.
        /// </summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(System.Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
            var c = (Component)System.Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>
        /// An undefined tag gives null here; Unity throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        public void SendMessage(string method, object value = null)
        {
            // With no receiver this stub stays silent; Unity's default options log an error.
            foreach (var c in components.ToArray()) Engine.Call(c, method, value == null ? new object[0] : new[] { value });
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public bool enabled = true;
        internal bool started;
        internal bool live => this && enabled && gameObject.activeInHierarchy;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        Transform parentTransform;

        public Transform parent {
            get => parentTransform;
            set {
                var (p, r) = (position, rotation);
                parentTransform = value;
                (position, rotation) = (p, r);
            }
        }

        public Vector3 position {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 right => rotation * new Vector3(1, 0, 0);
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
    }

    public class Collider : Component { public bool enabled = true; }
    public class MeshCollider : Collider { public bool convex; }
    public class Renderer : Component { public bool enabled = true; }
    public class CanvasGroup : Component { public float alpha = 1; public bool interactable = true, blocksRaycasts = true; }

    public class Rigidbody : Component
    {
        public bool useGravity = true, isKinematic;
        public float mass = 1;
        public Vector3 velocity;
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// Moves in x and z only, with no gravity or collisions, both of which Unity's SimpleMove
        /// applies.
        /// </summary>
        public void SimpleMove(Vector3 speed) => transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    // The speakers: each sound played, paused or resumed is a line on standard output.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float time, volume = 1;
        public bool isPlaying;
        void Say(string what, AudioClip sound) => System.Console.WriteLine($"speaker {gameObject.name}: {what} {sound?.name}");
        public void Play() { isPlaying = true; Say("plays", clip); }
        public void Pause() { isPlaying = false; Say("pauses", clip); }
        public void UnPause() { isPlaying = true; Say("resumes", clip); }
        public void PlayOneShot(AudioClip sound) => Say("plays once", sound);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { Escape }

    // The device: the host sets the key, mouse button 0 and the axes; "down" and "up" hold for the frame they changed in.
    public static class Input
    {
        public static KeyCode? key;
        public static bool mouse;
        public static readonly Dictionary<string, float> axes = new();
        static KeyCode? lastKey;
        static bool lastMouse;

        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetKeyDown(KeyCode k) => key == k && lastKey != k;
        public static bool GetMouseButton(int button) => mouse;
        /// <summary>
        /// The button number is ignored; every button reads as mouse button 0.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => mouse && !lastMouse;
        public static bool GetMouseButtonUp(int button) => !mouse && lastMouse;
        internal static void Lapse() => (lastKey, lastMouse) = (key, mouse);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        public static event System.Action quitting;
        /// <summary>
        /// Only raises quitting, and the process keeps running, whereas Unity's player quits.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.Error.WriteLine(message);
    }

    public static class Physics
    {
        public static void IgnoreCollision(Collider a, Collider b) { }
    }

    public static class Random
    {
        static readonly System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);

        // uniform over all rotations
        public static Quaternion rotation {
            get {
                float u = (float)random.NextDouble(), a = 2 * System.MathF.PI * (float)random.NextDouble(), b = 2 * System.MathF.PI * (float)random.NextDouble();
                float s = System.MathF.Sqrt(1 - u), t = System.MathF.Sqrt(u);
                return new(s * System.MathF.Sin(a), s * System.MathF.Cos(a), t * System.MathF.Sin(b), t * System.MathF.Cos(b));
            }
        }
    }
}
