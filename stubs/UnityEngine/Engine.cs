// Stand-in for the Unity engine, written for this project from what src/ calls (not Unity's code):
// the frame loop, scene loading, prefabs and script messages, plus the engine's static services.
// Engine is the host's side: it is not part of Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The builder of each scene, by name: it creates the scene's objects.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        /// <summary>The loaded scene's objects, in creation order; prefabs are not among them.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static string sceneName;
        public static bool quit;
        private static string nextScene;
        private static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Destroys the scene's objects, builds the named scene, then calls Awake and OnEnable on
        /// its objects, so each Awake finds the whole scene.
        /// </summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject root in Roots())
                Destroy(root);

            coroutines.Clear();
            sceneName = name;
            scenes[name]();

            foreach (GameObject root in Roots())
                Wake(root);
        }

        private static List<GameObject> Roots()
        {
            return objects.Where(go => go.transform.parent is null).ToList();
        }

        internal static void RequestScene(string name)
        {
            nextScene = name;
        }

        /// <summary>Keeps the object and its children out of the scene, for Instantiate to copy.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (Transform t in Tree(go.transform))
                objects.Remove(t.gameObject);

            return go;
        }

        /// <summary>
        /// One frame: Start before a script's first Update, Update on active, enabled scripts, the
        /// coroutines, then the buttons are released and a requested scene loads.
        /// </summary>
        public static void Step()
        {
            Time.time += Time.deltaTime;
            List<MonoBehaviour> behaviours = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.enabled && !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }

            foreach (MonoBehaviour behaviour in behaviours)
                if (behaviour.started && Running(behaviour))
                    Send(behaviour, "Update");

            foreach (var coroutine in coroutines.ToList())
                if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy || !coroutine.routine.MoveNext())
                    coroutines.Remove(coroutine);

            Input.buttonsDown.Clear();

            if (nextScene != null)
            {
                string name = nextScene;
                nextScene = null;
                LoadScene(name);
            }
        }

        private static bool Running(MonoBehaviour behaviour)
        {
            return behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add((owner, routine));
        }

        /// <summary>Calls the named message on a script when its class declares it, private or public.</summary>
        internal static void Send(MonoBehaviour behaviour, string message)
        {
            Type type = behaviour.GetType();

            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);

                messages[(type, message)] = method;
            }

            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        private static IEnumerable<Transform> Tree(Transform root)
        {
            yield return root;

            foreach (Transform child in root)
                foreach (Transform t in Tree(child))
                    yield return t;
        }

        internal static IEnumerable<MonoBehaviour> Behaviours(GameObject root)
        {
            return Tree(root.transform).Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>());
        }

        /// <summary>Awake on scripts that have not had it, then OnEnable on the enabled ones.</summary>
        internal static void Wake(GameObject root)
        {
            foreach (MonoBehaviour behaviour in Behaviours(root).ToList())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }

                if (Running(behaviour))
                    Send(behaviour, "OnEnable");
            }
        }

        internal static void Destroy(GameObject go)
        {
            foreach (Transform t in Tree(go.transform).ToList())
            {
                objects.Remove(t.gameObject);
                t.gameObject.destroyed = true;
                t.gameObject.components.ForEach(c => c.destroyed = true);
            }
        }

        /// <summary>
        /// Copies the object, its children, tags and components with their field values into the
        /// scene; references inside the copied tree point at the copies, lists are copied.
        /// </summary>
        internal static T Instantiate<T>(T original, Vector3 position, Transform parent) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = Copy(source, parent, copies);

            foreach (Component component in copies.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (Type t = component.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(component);

                        if (value is Object obj && copies.TryGetValue(obj, out Object mapped))
                            field.SetValue(component, mapped);
                        else if ((value is IList || value is IDictionary) && !(value is Array))
                            field.SetValue(component, Activator.CreateInstance(value.GetType(), value));
                    }

            copy.transform.position = position;
            Wake(copy);
            return (T)copies[original];
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copies[source] = copy;
            copies[source.transform] = copy.transform;

            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)component.Clone();
                copy.components.Add(clone);
                copies[component] = clone;
            }

            foreach (Transform child in source.transform)
                Copy(child.gameObject, copy.transform, copies);

            return copy;
        }
    }

    public static class Time
    {
        public static float time;
        public static readonly float deltaTime = 1f / 60;
    }

    /// <summary>The host fills axes with what is held and buttonsDown with what went down this frame.</summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> buttonsDown = new HashSet<string>();

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttonsDown.Contains(buttonName);
        }
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static void Quit()
        {
            Engine.quit = true;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public class WaitForEndOfFrame
    {
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.sceneName };
        }
    }
}
