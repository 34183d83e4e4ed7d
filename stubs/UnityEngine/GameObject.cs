// Stand-in for UnityEngine.GameObject (Unity engine): an object of the scene registry with its
// components, active state, tag and the lookups by name, path and tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal bool asset;
        bool activeSelfValue = true;

        /// <summary>
        /// The field takes any string here. Unity throws when a tag that is not defined is set.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true, null)
        {
            Activate();
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool active, GameObject _)
        {
            this.name = name;
            activeSelfValue = active;
            components.Add(new Transform());
            components[0].Reset(this);
            Scene.Register(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && !asset && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was && !activeInHierarchy) Scene.Deactivated(this);
            else if (!was && activeInHierarchy) Activate();
        }

        public void SetActiveRecursively(bool value)
        {
            foreach (Transform child in transform.children.ToArray()) child.gameObject.activeSelfValue = value;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(value);
            SetActive(value);
        }

        // Sends Awake and OnEnable to the components of an object that has just become active.
        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray()) Scene.Enabled(c);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Activate();
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Scene.Serialized(c, 0);
            c.Reset(this);
            components.Add(c);
            if (activeInHierarchy) Scene.Enabled(c);
            return c;
        }

        public Component AddComponent(string className)
        {
            return AddComponent(Scene.TypeNamed(className));
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentsInChildren(type).FirstOrDefault();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            if (!includeInactive && !activeInHierarchy) return found.ToArray();
            found.AddRange(GetComponents(type));
            foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren(type, includeInactive));
            return found.ToArray();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) received |= Scene.Send(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (!name.Contains("/"))
                return Scene.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string rootName = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject root in Scene.Objects.Where(g => (g.transform.parent == null || !name.StartsWith("/")) && g.name == rootName))
            {
                Transform t = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub. Unity throws a
        /// UnityException instead.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Scene.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
