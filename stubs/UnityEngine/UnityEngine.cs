// A plain stand-in for the Unity engine, not Unity itself: only the members that the game's scripts,
// its components and the host example call. No hierarchy, rotation, rendering or perspective maths.
// Engine is the host's side, in place of Unity's player: it loads an empty scene and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        public static T FindObjectOfType<T>() where T : Object {
            foreach (var gameObject in Engine.objects) {
                var found = gameObject.activeSelf ? gameObject.GetComponent<T>() : null;
                if (found != null) {
                    return found;
                }
            }
            return null;
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return (aNull || bNull) ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public class Transform : Component {
        public Vector3 position;
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() {
            var component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            foreach (var component in components) {
                if (component is T found) {
                    return found;
                }
            }
            return default(T);
        }

        public void SetActive(bool value) { activeSelf = value; }
    }

    public class MonoBehaviour : Component {
        private class Routine {
            public IEnumerator steps;
            public float wakeTime;
        }
        private readonly List<Routine> routines = new List<Routine>();
        internal bool started;

        /// <summary>
        /// Returns nothing here, unlike Unity, where StartCoroutine returns a Coroutine; as in
        /// Unity, the routine runs to its first yield at once.
        /// </summary>
        public void StartCoroutine(IEnumerator steps) {
            var routine = new Routine { steps = steps };
            if (Advance(routine)) {
                routines.Add(routine);
            }
        }

        // Runs to the next yield: a WaitForSeconds waits its time, anything else one frame.
        private static bool Advance(Routine routine) {
            if (!routine.steps.MoveNext()) {
                return false;
            }
            var wait = routine.steps.Current as WaitForSeconds;
            routine.wakeTime = Time.time + (wait != null ? wait.seconds : Time.deltaTime);
            return true;
        }

        internal void AdvanceCoroutines() {
            foreach (var routine in routines.ToArray()) {
                if (routine.wakeTime <= Time.time && !Advance(routine)) {
                    routines.Remove(routine);
                }
            }
        }

        // Start, Update and LateUpdate, where the script has them.
        internal void Call(string method) {
            var call = (Action)Delegate.CreateDelegate(typeof(Action), this, method, false, false);
            if (call != null) {
                call();
            }
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        public static bool quit { get; internal set; }

        // Destroys every object of the old scene; time and input start again.
        public static void LoadScene() {
            foreach (var gameObject in objects) {
                gameObject.destroyed = true;
                foreach (var component in gameObject.components) {
                    component.destroyed = true;
                }
            }
            objects.Clear();
            Time.time = 0f;
            Input.Reset();
            quit = false;
        }

        // One frame of Time.deltaTime: Start once before the first Update, Update, the coroutines
        // that are due, LateUpdate; for the behaviours of active objects.
        public static void RunFrame() {
            Input.NextFrame();
            var behaviours = new List<MonoBehaviour>();
            foreach (var gameObject in objects) {
                if (gameObject.activeSelf) {
                    foreach (var component in gameObject.components) {
                        if (component is MonoBehaviour behaviour) {
                            behaviours.Add(behaviour);
                        }
                    }
                }
            }
            foreach (var behaviour in behaviours) {
                if (!behaviour.started) {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            behaviours.ForEach(behaviour => behaviour.Call("Update"));
            behaviours.ForEach(behaviour => behaviour.AdvanceCoroutines());
            behaviours.ForEach(behaviour => behaviour.Call("LateUpdate"));
            Time.time += Time.deltaTime;
        }
    }

    public enum KeyCode {
        Escape,
        Space
    }

    // Answers from the events that the host queued for this frame.
    public static class Input {
        private class Events {
            public readonly List<KeyCode> keysDown = new List<KeyCode>();
            public readonly List<KeyCode> keysUp = new List<KeyCode>();
            public bool mouseDown;
            public bool mouseUp;
            public Vector3 mousePosition;
        }
        private static Events current = new Events();
        private static Events next = new Events();

        public static Vector3 mousePosition { get { return current.mousePosition; } }
        public static bool GetKeyDown(KeyCode key) { return current.keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return current.keysUp.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && current.mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && current.mouseUp; }

        public static void QueueKey(KeyCode key, bool down) {
            (down ? next.keysDown : next.keysUp).Add(key);
        }

        public static void QueueMouse(Vector3 position, bool down, bool up) {
            next.mousePosition = position;
            next.mouseDown |= down;
            next.mouseUp |= up;
        }

        internal static void NextFrame() {
            current = next;
            next = new Events { mousePosition = current.mousePosition };
        }

        internal static void Reset() {
            current = new Events();
            next = new Events();
        }
    }

    public struct Vector2 {
        public float x;
        public float y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector2 vector && this == vector; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode(); }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static float Distance(Vector3 a, Vector3 b) { return (float)Math.Sqrt(Dot(a - b, a - b)); }
        internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
    }

    public struct Vector4 {
        public float x;
        public float y;
        public float z;
        public float w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Matrix4x4 {
        private readonly float[] values;

        public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3) {
            values = new[] { column0.x, column0.y, column0.z, column0.w, column1.x, column1.y, column1.z, column1.w,
                             column2.x, column2.y, column2.z, column2.w, column3.x, column3.y, column3.z, column3.w };
        }

        public float this[int row, int column] { get { return values[column * 4 + row]; } }
    }

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black { get { return new Color(0f, 0f, 0f); } }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f); } }
    }

    public struct Keyframe {
        public float time;
        public float value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    // Linear between keys, held at the first and last key outside them.
    public class AnimationCurve {
        private readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time) {
            for (int i = 1; i < keys.Length; i++) {
                if (time < keys[i].time) {
                    var from = keys[i - 1];
                    float along = Math.Max(0f, (time - from.time) / (keys[i].time - from.time));
                    return from.value + (keys[i].value - from.value) * along;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class Material {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out var value) ? value : default(Color); }
    }

    public class MeshRenderer : Component {
        public Material material = new Material();
    }

    public class Animator : Component {
        public string state { get; private set; }
        /// <summary>
        /// Only records the name for the host to read; Unity's Animator has no state property, and
        /// its Play starts the animation state.
        /// </summary>
        public void Play(string stateName) { state = stateName; }
    }

    public class ParticleSystem : Component {
        public Color startColor;
        /// <summary>
        /// Does nothing here, unlike Unity, which starts emitting particles.
        /// </summary>
        public void Play() { }
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Component {
        /// <summary>
        /// Logs the clip's name instead of playing sound, as Unity would.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { Debug.Log("Sound: " + clip.name); }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    // A top-down orthographic view: screen x and y are world x and z from the camera's position,
    // one unit a pixel, and screen z is the depth below the camera. Rays point straight down.
    public class Camera : Component {
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Matrix4x4 projectionMatrix;

        /// <summary>
        /// Returns the first Camera on an active object, unlike Unity, which looks for an enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }

        public Ray ScreenPointToRay(Vector3 point) {
            return new Ray(ScreenToWorldPoint(new Vector3(point.x, point.y, 0f)), new Vector3(0f, -1f, 0f));
        }

        public Vector3 WorldToScreenPoint(Vector3 point) {
            var eye = transform.position;
            return new Vector3(point.x - eye.x, point.z - eye.z, eye.y - point.y);
        }

        public Vector3 ScreenToWorldPoint(Vector3 point) {
            var eye = transform.position;
            return new Vector3(eye.x + point.x, eye.y - point.z, eye.z + point.y);
        }
    }

    public struct Ray {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct Plane {
        private readonly Vector3 normal;
        private readonly float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint) {
            normal = inNormal;
            distance = -Vector3.Dot(inNormal, inPoint);
        }

        public bool Raycast(Ray ray, out float enter) {
            float along = Vector3.Dot(ray.direction, normal);
            enter = along == 0f ? 0f : -(Vector3.Dot(ray.origin, normal) + distance) / along;
            return enter > 0f;
        }
    }

    public class SphereCollider : Component {
        public float radius = 0.5f;
    }

    public struct RaycastHit {
        public SphereCollider collider;
    }

    public static class Physics {
        // Against the sphere colliders of active objects, nearest hit first; direction is a unit vector.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
            hitInfo = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (var gameObject in Engine.objects) {
                var sphere = gameObject.GetComponent<SphereCollider>();
                if (sphere != null && gameObject.activeSelf) {
                    var toCentre = gameObject.transform.position - origin;
                    float along = Vector3.Dot(toCentre, direction);
                    float miss = Vector3.Dot(toCentre, toCentre) - along * along;
                    float hit = along - (float)Math.Sqrt(Math.Max(0f, sphere.radius * sphere.radius - miss));
                    if (miss <= sphere.radius * sphere.radius && hit > 0f && hit < nearest) {
                        nearest = hit;
                        hitInfo.collider = sphere;
                    }
                }
            }
            return hitInfo.collider != null;
        }
    }

    public static class Random {
        private static System.Random generator = new System.Random();
        public static int Range(int min, int max) { return generator.Next(min, max); }
        public static void InitState(int seed) { generator = new System.Random(seed); }
    }

    public static class Mathf {
        public static int Clamp(int value, int min, int max) { return Math.Min(Math.Max(value, min), max); }
    }

    public static class Time {
        public static float time { get; internal set; }
        /// <summary>
        /// A fixed 0.02 seconds every frame, unlike Unity, where it is the measured time of the
        /// last frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
    }

    // Kept in a file under the user's home, so the values persist between runs.
    public static class PlayerPrefs {
        private static readonly string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");
        private static Dictionary<string, int> values;

        public static int GetInt(string key, int defaultValue) {
            return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// Writes the whole file on every call, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) {
            Load()[key] = value;
            var lines = new List<string>();
            foreach (var pair in values) {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(path, lines);
        }

        private static Dictionary<string, int> Load() {
            if (values == null) {
                values = new Dictionary<string, int>();
                foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0]) {
                    var parts = line.Split('=');
                    values[parts[0]] = int.Parse(parts[1]);
                }
            }
            return values;
        }
    }

    public static class Application {
        /// <summary>
        /// Only sets the flag that the host's loops check, unlike Unity, where it closes the
        /// player.
        /// </summary>
        public static void Quit() { Engine.quit = true; }
    }

    public class HideInInspector : Attribute {
    }

    public class SpaceAttribute : Attribute {
    }

    public class ExecuteInEditMode : Attribute {
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        /// <summary>
        /// Only holds the string; nothing is drawn, unlike Unity's Text.
        /// </summary>
        public string text;
    }
}

namespace UnityEngine.Events {
    // Nothing calls it; GameController's using needs the namespace.
    public class UnityEvent {
    }
}
