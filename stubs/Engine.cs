// Stand-in for the Unity player loop, the part of the engine stand-in that the host (the example)
// drives: scenes built in code and registered by name, the frames, the pointer, keys and GUI
// events. Not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float k_frameStep = 1.0f / 30.0f;

        private class Routine
        {
            public MonoBehaviour m_owner;
            public IEnumerator m_routine;
            public float m_resumeAt;
        }

        private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Object> s_toDestroy = new List<Object>();
        private static readonly List<Routine> s_routines = new List<Routine>();
        private static readonly Dictionary<(System.Type, string), MethodInfo> s_methods = new Dictionary<(System.Type, string), MethodInfo>();
        private static string s_pendingScene;
        private static bool s_building;

        public static string SceneName { get; private set; } = string.Empty;
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// The live scene objects, those kept across loads first; templates are not among them.
        /// </summary>
        public static IEnumerable<GameObject> Objects => s_objects.Where(a_object => a_object).ToList();

        public static void RegisterScene(string a_name, Action a_build) => s_scenes[a_name] = a_build;

        /// <summary>
        /// Makes an object of the scene being built a template (a prefab): never awoken or ticked,
        /// only cloned by Instantiate.
        /// </summary>
        public static void Template(GameObject a_object)
        {
            a_object.m_template = true;
            s_objects.Remove(a_object);
        }

        /// <summary>
        /// The scene is loaded at the end of the frame.
        /// </summary>
        public static void LoadScene(string a_name) => s_pendingScene = a_name;

        public static void SetPointer(Vector3 a_screenPosition, bool a_buttonHeld)
        {
            Input.mousePosition = a_screenPosition;
            Input.s_button = a_buttonHeld;
        }

        /// <summary>
        /// The key is down for the next frame only.
        /// </summary>
        public static void PressKey(KeyCode a_key) => Input.s_keysDown.Add(a_key);

        /// <summary>
        /// A click at a GUI point (top left origin), answered in the next frame's OnGUI.
        /// </summary>
        public static void Click(float a_x, float a_y) => GUI.s_click = new Vector2(a_x, a_y);

        /// <summary>
        /// Text typed into the field at a GUI point; it replaces the field's text.
        /// </summary>
        public static void Type(float a_x, float a_y, string a_text)
        {
            GUI.s_typeAt = new Vector2(a_x, a_y);
            GUI.s_typed = a_text;
        }

        /// <summary>
        /// Destroys every object, scene and kept ones, and clears the prefs, the clock and input.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in s_objects.ToArray())
                DestroyNow(gameObject);
            s_objects.Clear();
            s_toDestroy.Clear();
            s_routines.Clear();
            iTween.s_tweens.Clear();
            PlayerPrefs.DeleteAll();
            Time.time = 0.0f;
            Time.timeScale = 1.0f;
            QuitRequested = false;
            SceneName = string.Empty;
            s_pendingScene = null;
            SetPointer(Vector3.zero, false);
            Input.s_keysDown.Clear();
            GUI.Drawn.Clear();
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            List<MonoBehaviour> behaviours = s_objects.Where(a_object => a_object && a_object.m_active).SelectMany(a_object => a_object.GetComponents<MonoBehaviour>()).ToList();

            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour && !behaviour.m_started)
                {
                    behaviour.m_started = true;
                    Call(behaviour, "Start");
                }
            }
            CallAll(behaviours, "Update");

            foreach (Routine routine in s_routines.ToArray())
            {
                if (!Step(routine))
                    s_routines.Remove(routine);
            }
            iTween.Tick();
            CallAll(behaviours, "LateUpdate");

            GUI.Drawn.Clear();
            CallAll(behaviours, "OnGUI");
            GUI.s_click = null;
            GUI.s_typeAt = null;

            foreach (Object destroyed in s_toDestroy.ToArray())
                DestroyNow(destroyed);
            s_toDestroy.Clear();
            Input.s_keysDown.Clear();

            if (s_pendingScene != null)
            {
                string scene = s_pendingScene;
                s_pendingScene = null;
                Load(scene);
            }
        }

        /// <summary>
        /// Unloads every object not kept across loads, builds the scene, then awakes its objects in
        /// the order they were made.
        /// </summary>
        private static void Load(string a_name)
        {
            if (!s_scenes.TryGetValue(a_name, out Action build))
            {
                Debug.LogError("Scene '" + a_name + "' couldn't be loaded");
                return;
            }

            foreach (GameObject gameObject in s_objects.ToArray())
            {
                if (!gameObject.m_keep)
                    DestroyNow(gameObject);
            }

            SceneName = a_name;
            GUI.Drawn.Clear();
            int first = s_objects.Count;
            s_building = true;
            build();
            s_building = false;

            foreach (GameObject gameObject in s_objects.GetRange(first, s_objects.Count - first))
            {
                foreach (Component component in gameObject.m_components.ToArray())
                    Awake(component);
            }
        }

        internal static void Add(GameObject a_object) => s_objects.Add(a_object);

        /// <summary>
        /// Awakes a behaviour of a live object at once; a scene's objects wait until it is built.
        /// </summary>
        internal static void Awake(Component a_component)
        {
            GameObject owner = a_component.gameObject;
            if (a_component is MonoBehaviour behaviour && behaviour && owner && !owner.m_template && !s_building)
                Call(behaviour, "Awake");
        }

        /// <summary>
        /// Clones the template's object with its components, their public fields and its scale; the
        /// clone is put at the given place and awoken at once.
        /// </summary>
        internal static Object Instantiate(Object a_original, Vector3 a_position, Quaternion a_rotation)
        {
            GameObject source = (a_original as GameObject) ?? ((Component)a_original).gameObject;
            GameObject clone = new GameObject(source.name + "(Clone)") { tag = source.tag, m_active = source.m_active };
            clone.transform.position = a_position;
            clone.transform.rotation = a_rotation;
            clone.transform.localScale = source.transform.localScale;

            foreach (Component component in source.m_components)
            {
                Component copy = (Component)Activator.CreateInstance(component.GetType());
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    field.SetValue(copy, field.GetValue(component));
                copy.m_gameObject = clone;
                clone.m_components.Add(copy);
            }

            foreach (Component component in clone.m_components.ToArray())
                Awake(component);

            return a_original is GameObject ? clone : clone.m_components[source.m_components.IndexOf((Component)a_original)];
        }

        internal static void Destroy(Object a_object, bool a_now)
        {
            if (!a_object)
                return;

            if (a_now)
                DestroyNow(a_object);
            else
                s_toDestroy.Add(a_object);
        }

        /// <summary>
        /// OnDestroy is called, then the object compares equal to null. An object takes its
        /// children and components with it.
        /// </summary>
        private static void DestroyNow(Object a_object)
        {
            if (!a_object)
                return;

            if (a_object is GameObject gameObject)
            {
                for (int i = gameObject.transform.childCount - 1; i >= 0; i--)
                    DestroyNow(gameObject.transform.GetChild(i).gameObject);
                foreach (Component component in gameObject.m_components.ToArray())
                    DestroyNow(component);
                gameObject.transform.parent = null;
                gameObject.m_destroyed = true;
                s_objects.Remove(gameObject);
                return;
            }

            Component destroyed = (Component)a_object;
            if (destroyed is MonoBehaviour behaviour)
                Call(behaviour, "OnDestroy");
            destroyed.m_gameObject.m_components.Remove(destroyed);
            destroyed.m_destroyed = true;
        }

        /// <summary>
        /// Runs the routine to its first yield at once; later steps come each frame after Update.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour a_owner, IEnumerator a_routine)
        {
            Routine routine = new Routine { m_owner = a_owner, m_routine = a_routine };
            if (Step(routine))
                s_routines.Add(routine);
            return new Coroutine();
        }

        private static bool Step(Routine a_routine)
        {
            if (!a_routine.m_owner)
                return false;
            if (Time.time < a_routine.m_resumeAt)
                return true;

            try
            {
                if (!a_routine.m_routine.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }

            if (a_routine.m_routine.Current is WaitForSeconds wait)
                a_routine.m_resumeAt = Time.time + wait.m_seconds;
            return true;
        }

        private static void CallAll(List<MonoBehaviour> a_behaviours, string a_methodName)
        {
            foreach (MonoBehaviour behaviour in a_behaviours)
            {
                if (behaviour)
                    Call(behaviour, a_methodName);
            }
        }

        /// <summary>
        /// Calls a method without parameters by name, private ones and those of base classes too,
        /// as Unity's messages do. An exception is logged, as Unity does, and the frame goes on.
        /// </summary>
        internal static object Call(MonoBehaviour a_behaviour, string a_methodName)
        {
            System.Type type = a_behaviour.GetType();
            if (!s_methods.TryGetValue((type, a_methodName), out MethodInfo method))
            {
                for (System.Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(a_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, System.Type.EmptyTypes);
                s_methods[(type, a_methodName)] = method;
            }

            try
            {
                return method?.Invoke(a_behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }
    }
}
