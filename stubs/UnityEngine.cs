// Stand-in for the Unity engine's scripting API (UnityEngine, UnityEngine.UI,
// UnityEngine.SceneManagement): only the members that the game, the example and the tests call.
// It does no rendering, physics or sound output; Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float a_x, float a_y) { x = a_x; y = a_y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float a_x, float a_y, float a_z) { x = a_x; y = a_y; z = a_z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a_a, Vector3 a_b) => new Vector3(a_a.x + a_b.x, a_a.y + a_b.y, a_a.z + a_b.z);
        public static Vector3 operator -(Vector3 a_a, Vector3 a_b) => new Vector3(a_a.x - a_b.x, a_a.y - a_b.y, a_a.z - a_b.z);
        public static Vector3 operator *(Vector3 a_a, float a_f) => new Vector3(a_a.x * a_f, a_a.y * a_f, a_a.z * a_f);
        /// <summary>
        /// t is not clamped here, unlike Unity's Vector3.Lerp, which clamps it to 0..1.
        /// </summary>
        public static Vector3 Lerp(Vector3 a_from, Vector3 a_to, float a_t) => a_from + (a_to - a_from) * a_t;
        public override string ToString() => string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity => new Quaternion { w = 1 };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float a_r, float a_g, float a_b, float a_a) { r = a_r; g = a_g; b = a_b; a = a_a; }
        public static Color black => new Color(0, 0, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float a_x, float a_y, float a_width, float a_height) { x = a_x; y = a_y; width = a_width; height = a_height; }
        public bool Contains(Vector2 a_point) => a_point.x >= x && a_point.x < x + width && a_point.y >= y && a_point.y < y + height;
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public static float Abs(float a_f) => Math.Abs(a_f);
        public static float Sin(float a_f) => MathF.Sin(a_f);
        public static float Clamp01(float a_f) => Math.Clamp(a_f, 0.0f, 1.0f);
    }

    public enum KeyCode { None, Escape }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// A destroyed object compares equal to null and converts to false, as in Unity.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool m_destroyed;

        static bool IsNull(Object a_object) => (object)a_object == null || a_object.m_destroyed;
        public static implicit operator bool(Object a_object) => !IsNull(a_object);
        public static bool operator ==(Object a_a, Object a_b) => IsNull(a_a) || IsNull(a_b) ? IsNull(a_a) && IsNull(a_b) : ReferenceEquals(a_a, a_b);
        public static bool operator !=(Object a_a, Object a_b) => !(a_a == a_b);
        public override bool Equals(object a_other) => a_other is Object other ? this == other : a_other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// The clone gets only the public fields and the scale, and no children, unlike Unity,
        /// which also copies serialized private fields and clones the whole hierarchy.
        /// </summary>
        public static Object Instantiate(Object a_original, Vector3 a_position, Quaternion a_rotation) => Engine.Instantiate(a_original, a_position, a_rotation);
        public static void Destroy(Object a_object) => Engine.Destroy(a_object, false);
        public static void DestroyImmediate(Object a_object) => Engine.Destroy(a_object, true);
        public static void DontDestroyOnLoad(Object a_object) => ((a_object as GameObject) ?? ((Component)a_object).gameObject).m_keep = true;
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform { get; }
        internal List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_keep;
        internal bool m_template;

        public GameObject(string a_name)
        {
            name = a_name;
            transform = new Transform { m_gameObject = this };
            Engine.Add(this);
        }

        public bool activeSelf => m_active;
        /// <summary>
        /// This only sets a flag; Unity also sends OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool a_value) => m_active = a_value;
        public T GetComponent<T>() where T : class => m_components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : class => m_components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { m_gameObject = this };
            m_components.Add(component);
            Engine.Awake(component);
            return component;
        }

        /// <summary>
        /// A message that no behaviour answers passes silently here, whereas Unity's default option
        /// logs an error.
        /// </summary>
        public void SendMessage(string a_methodName)
        {
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
                Engine.Call(behaviour, a_methodName);
        }

        public static GameObject FindWithTag(string a_tag) => Engine.Objects.FirstOrDefault(a_object => a_object.tag == a_tag && a_object.m_active);
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public T GetComponent<T>() where T : class => m_gameObject.GetComponent<T>();
    }

    /// <summary>
    /// Positions are world positions; the parent only groups children.
    /// </summary>
    public class Transform : Component
    {
        private Transform m_parent;
        private readonly List<Transform> m_children = new List<Transform>();

        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public int childCount => m_children.Count;
        public Transform GetChild(int a_index) => m_children[a_index];

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                m_parent?.m_children.Remove(this);
                m_parent = value;
                m_parent?.m_children.Add(this);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator a_routine) => Engine.StartCoroutine(this, a_routine);
        public Coroutine StartCoroutine(string a_methodName) => StartCoroutine((IEnumerator)Engine.Call(this, a_methodName));
        public static void print(object a_message) => Debug.Log(a_message);
    }

    public class Coroutine
    {
    }

    public class WaitForSeconds
    {
        internal float m_seconds;
        public WaitForSeconds(float a_seconds) { m_seconds = a_seconds; }
    }

    /// <summary>
    /// Orthographic: the screen's height spans twice orthographicSize in world units, centred on
    /// the camera's position.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5.0f;

        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        float UnitsPerPixel => 2.0f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 a_screen) =>
            new Vector3(transform.position.x + (a_screen.x - Screen.width / 2.0f) * UnitsPerPixel, transform.position.y + (a_screen.y - Screen.height / 2.0f) * UnitsPerPixel, transform.position.z + a_screen.z);

        public Vector3 WorldToScreenPoint(Vector3 a_world) =>
            new Vector3((a_world.x - transform.position.x) / UnitsPerPixel + Screen.width / 2.0f, (a_world.y - transform.position.y) / UnitsPerPixel + Screen.height / 2.0f, a_world.z - transform.position.z);
    }

    public class Texture : Object
    {
    }

    public class Material
    {
        private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public Color GetColor(string a_name) => m_colors.TryGetValue(a_name, out Color color) ? color : Color.white;
        public void SetColor(string a_name, Color a_color) => m_colors[a_name] = a_color;
        public void SetTexture(string a_name, Texture a_texture) => m_textures[a_name] = a_texture;
    }

    /// <summary>
    /// Each renderer, a clone's too, has its own material.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        private Material m_material;
        public Material material => m_material ??= new Material();
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
        public Vector3 size = Vector3.one;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Keeps a record of what plays: a clip that does not loop stops after its length.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1.0f;
        private bool m_playing;
        private float m_startTime;

        /// <summary>
        /// The end of play ignores pitch here, whereas in Unity a higher pitch ends a clip sooner.
        /// </summary>
        public bool isPlaying => m_playing && clip && (loop || Time.time - m_startTime < clip.length);
        public void Play() { m_playing = true; m_startTime = Time.time; }
        public void Stop() => m_playing = false;
    }

    public static class Time
    {
        public static float timeScale = 1.0f;
        public static float time { get; internal set; }
        /// <summary>
        /// Every frame has the same length here, unlike Unity, where deltaTime is the real time the
        /// last frame took.
        /// </summary>
        public static float deltaTime => Engine.k_frameStep * timeScale;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 800 by 600 here, unlike Unity, which gives the window's size.
        /// </summary>
        public static int width => 800;
        public static int height => 600;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }

    /// <summary>
    /// The host sets the pointer, its button and the keys pressed this frame through Engine.
    /// </summary>
    public static class Input
    {
        internal static bool s_button;
        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only the left button, 0, can be held here; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int a_button) => a_button == 0 && s_button;
        public static bool GetKeyDown(KeyCode a_key) => s_keysDown.Contains(a_key);
    }

    public static class Application
    {
        public static string loadedLevelName => Engine.SceneName;
        public static void LoadLevel(string a_name) => Engine.LoadScene(a_name);
        public static void Quit() => Engine.QuitRequested = true;

        public static NetworkReachability internetReachability =>
            System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
    }

    /// <summary>
    /// Kept in memory for the life of the process.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_prefs = new Dictionary<string, object>();

        public static int GetInt(string a_key, int a_default = 0) => s_prefs.TryGetValue(a_key, out object value) && value is int i ? i : a_default;
        public static void SetInt(string a_key, int a_value) => s_prefs[a_key] = a_value;
        public static string GetString(string a_key, string a_default = "") => s_prefs.TryGetValue(a_key, out object value) && value is string s ? s : a_default;
        public static void SetString(string a_key, string a_value) => s_prefs[a_key] = a_value;
        public static void DeleteAll() => s_prefs.Clear();
    }

    public static class Random
    {
        private static System.Random s_random = new System.Random();

        public static void InitState(int a_seed) => s_random = new System.Random(a_seed);
        public static int Range(int a_min, int a_max) => a_max <= a_min ? a_min : s_random.Next(a_min, a_max);
        /// <summary>
        /// The result never reaches a_max here, whereas Unity's float Range can return it.
        /// </summary>
        public static float Range(float a_min, float a_max) => a_min + (float)s_random.NextDouble() * (a_max - a_min);
    }

    public static class Debug
    {
        public static void Log(object a_message) => Console.WriteLine(a_message);
        public static void LogError(object a_message) => Console.Error.WriteLine(a_message);
        /// <summary>
        /// This draws nothing; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 a_start, Vector3 a_end, Color a_color) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string a_name) => Engine.LoadScene(a_name);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        private float m_fillAmount = 1.0f;
        public float fillAmount { get => m_fillAmount; set => m_fillAmount = Mathf.Clamp01(value); }
    }
}
