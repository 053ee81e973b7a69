// Stand-in for the Unity engine, written for this project from what src/ calls (not Unity's code):
// objects, game objects, components and the transform hierarchy. Engine.cs drives them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null and converts to false, as in the engine.
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return a && b ? ReferenceEquals(a, b) : !a && !b;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal Object Clone()
        {
            return (Object)MemberwiseClone();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            // The rotation is ignored here, whereas Unity would apply it.
            return Engine.Instantiate(original, position, parent);
        }

        /// <summary>src/ destroys only game objects: the object and its children leave the scene.</summary>
        public static void Destroy(Object obj)
        {
            // Unity waits until the current frame's updates finish and sends OnDisable and
            // OnDestroy. Here the tree leaves the scene and reads as null at once with no message,
            // and a component argument fails the cast instead of being removed.
            Engine.Destroy((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active)
                return;

            List<MonoBehaviour> before = Engine.Behaviours(this).ToList();
            active = value;

            if (value)
                Engine.Wake(this);
            else
                foreach (MonoBehaviour behaviour in before.Where(b => b.awoken && b.enabled))
                    Engine.Send(behaviour, "OnDisable");
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity runs Awake, and OnEnable if enabled, on a component added to an active object.
            // Here neither runs until Engine.Wake reaches it.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that was never defined gives an empty array here, where Unity throws.
            return Engine.objects.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awoken;
        internal bool started;

        // Turning a script on or off in an awake, active object calls its OnEnable or OnDisable.
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled)
                    return;

                isEnabled = value;

                if (awoken && gameObject.activeInHierarchy && this is MonoBehaviour behaviour)
                    Engine.Send(behaviour, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    /// <summary>
    /// A real hierarchy: a child's world x and y follow its parent's position and scale; z adds up
    /// unscaled, as the scene is flat.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 scale = parent is null ? new Vector3(1, 1, 1) : parent.lossyScale;
                return new Vector3(scale.x * localScale.x, scale.y * localScale.y, 1);
            }
        }

        public Vector3 position
        {
            get
            {
                if (parent is null)
                    return localPosition;

                Vector3 origin = parent.position;
                Vector3 scale = parent.lossyScale;
                return new Vector3(origin.x + scale.x * localPosition.x, origin.y + scale.y * localPosition.y, origin.z + localPosition.z);
            }
            set
            {
                if (parent is null)
                {
                    localPosition = value;
                    return;
                }

                Vector3 origin = parent.position;
                Vector3 scale = parent.lossyScale;
                localPosition = new Vector3((value.x - origin.x) / scale.x, (value.y - origin.y) / scale.y, value.z - origin.z);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public bool IsChildOf(Transform ancestor)
        {
            for (Transform t = this; t is not null; t = t.parent)
                if (ReferenceEquals(t, ancestor))
                    return true;

            return false;
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }
    }
}
