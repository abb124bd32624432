// Stand-in for the Unity engine (not Unity's code): the object and component model, with only
// the members that the game's scripts and the example call.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies a prefab with its components (field values copied) and children into the scene.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            bool building = Host.building;
            Host.building = true;
            GameObject copy = Copy(original, parent);
            Host.building = building;
            copy.name += "(Clone)";
            if (!building)
            {
                Host.Wake(copy);
            }
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.activeSelf = original.activeSelf;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            foreach (Component component in original.components)
            {
                if (component is Transform)
                    continue;
                // Field values are copied as references, so a field that points at a prefab's
                // child still points there in the copy. Unity instead repoints such references to
                // the copy's own parts.
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Deferred to the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            Host.destroyed.Add(obj);
        }

        /// <summary>
        /// The first component of type T on each active scene object.
        /// </summary>
        public static T[] FindObjectsOfType<T>()
        {
            // Only one component per object is taken, unlike Unity, which returns every matching
            // component.
            List<T> found = new List<T>();
            foreach (GameObject obj in Host.objects)
            {
                T component = obj.GetComponent<T>();
                if (component != null && obj.activeInHierarchy)
                    found.Add(component);
            }
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();

        /// <summary>
        /// Objects made while a scene is built, or by Instantiate, are scene objects. Others, as
        /// the host's prefabs, are assets.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (Host.building)
                Host.objects.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && !Host.building)
                Host.Wake(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                    return found;
            }
            return default;
        }

        /// <summary>
        /// No Awake runs here, unlike Unity, which runs Awake on a new behaviour of an active
        /// object at once. Here Awake waits for Wake.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.objects.FindAll(obj => obj.tag == tag && obj.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Host.StartCoroutine(this, routine);
        }

        /// <summary>
        /// Calls a message method by name, private ones too, when the class has it.
        /// </summary>
        internal void Send(string message, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class Transform : Component
    {
        private Transform m_parent;
        private List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        /// <summary>
        /// Keeps the local position.
        /// </summary>
        public Transform parent
        {
            get { return m_parent; }
            // Unlike Unity, whose parent setter keeps the world position.
            set
            {
                m_parent?.children.Remove(this);
                m_parent = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        /// <summary>
        /// Matches a direct child's name only; Unity's Find also takes paths with slashes.
        /// </summary>
        public Transform Find(string name)
        {
            return children.Find(child => child.gameObject.name == name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
