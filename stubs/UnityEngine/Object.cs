// A plain stand-in for the Unity engine (the host of the game's scripts), not the engine itself:
// objects, components and transforms, with only the members the scripts call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        /// <summary>Copies a GameObject with its children and components into the scene.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject can be given here; any other Object throws on this cast, unlike
            // Unity, which also instantiates components.
            GameObject copy = Copy((GameObject)original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject source)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.position = source.transform.position;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                // This is a shallow copy: fields pointing to arrays, or to objects inside the
                // copied hierarchy, still point to the original's. Unity, by contrast, copies
                // serialized arrays and remaps references inside the hierarchy.
                Component k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                copy.components.Add(k);
            }
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject).transform.parent = copy.transform;
            return copy;
        }

        public static void DestroyObject(Object obj) => DestroyObject(obj, 0);

        /// <summary>Destroyed at the end of the frame in which the delay has passed.</summary>
        public static void DestroyObject(Object obj, float t) => Engine.destroys.Add((obj, Engine.time + t));
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.scene.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Active().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>Holds the world position; children move with their parent.</summary>
    public class Transform : Component
    {
        Vector3 m_position;
        Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Scale and rotation are only stored and neither scales nor turns children, unlike Unity's
        /// Transform.
        /// </summary>
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get => m_position;
            set
            {
                Vector3 delta = value - m_position;
                m_position = value;
                foreach (Transform child in children)
                    child.position += delta;
            }
        }

        public Transform parent
        {
            get => m_parent;
            set
            {
                m_parent?.children.Remove(this);
                m_parent = value;
                value?.children.Add(this);
            }
        }

        public void Translate(Vector3 translation) => position += translation;
    }

    public class MonoBehaviour : Component
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

        /// <summary>Runs the coroutine up to its first yield now, the rest as the engine's frames come.</summary>
        public void StartCoroutine(string methodName) => Engine.Resume(this, (IEnumerator)Engine.Call(this, methodName));
    }
}
