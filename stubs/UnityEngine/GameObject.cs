// Stands in for the Unity engine (UnityEngine): GameObject, a named, tagged object carrying components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Transform tr;
        internal bool self = true, live;
        string tagName = "Untagged";

        public GameObject(string name) : this(name, true) { }

        // A live object is in the scene; a prefab template is not (it gets no messages).
        internal GameObject(string name, bool live)
        {
            this.name = name;
            this.live = live;
            tr = new Transform();
            tr.go = this;
            components.Add(tr);
            if (live) Host.objects.Add(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted here, while Unity throws for a tag the project does not define.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value; } }
        public int layer { get; set; }
        public bool CompareTag(string tag) { return tagName == tag; }

        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy { get { return live && !destroyed && ActiveChain; } }
        public bool active { get { return activeInHierarchy; } }
        internal bool ActiveChain { get { return self && (tr.par == null || tr.par.go.ActiveChain); } }

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool before = activeInHierarchy;
            self = value;
            if (before != activeInHierarchy) Host.RefreshTree(this);
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !g.ActiveChain) return;
            foreach (Component c in g.components) if (c is T t) list.Add(t);
            foreach (Transform child in g.tr.children) Collect(child.go, includeInactive, list);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Awake and OnEnable run at once when the object is active, else on its first activation.</summary>
        public Component AddComponent(Type componentType)
        {
            // Only the first type of each RequireComponent is added; Unity also adds its second
            // and third.
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && !rc.m_Type0.IsAbstract && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType);
            c.go = this;
            components.Add(c);
            Host.Refresh(c);
            return c;
        }

        /// <summary>Calls the method on every component of this object that has it (an inactive object gets none).</summary>
        public void SendMessage(string methodName) { Host.SendMessage(this, methodName, false, null); }
        /// <summary>
        /// With no receiver this stub does nothing, while Unity by default logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value) { Host.SendMessage(this, methodName, true, value); }
    }
}
