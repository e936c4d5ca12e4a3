// Stand-in for the Unity engine: GameObject (components, tags, layers, active flags, finding objects).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool selfActive = true;
        readonly Transform tr;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            EngineHost.objects.Add(this);
        }

        public Transform transform { get { return tr; } }
        /// <summary>
        /// Any int is kept as the layer, while Unity allows only layers 0 to 31 and logs an error
        /// for others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag, while Unity throws for a tag not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) { return this.tag == tag; }

        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && selfActive && (tr.par is null || tr.par.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            var before = Lifecycle.ActiveSet(this);
            selfActive = value;
            Lifecycle.ApplyActivation(this, before);
        }

        // ---- components ----
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: " + componentType + " is not a component type");
                return null;
            }
            if (componentType == typeof(Transform)) return tr;
            // Only the first type a RequireComponent names is checked and added, while Unity's
            // attribute can name up to three, and each missing one is added.
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && GetComponent(rc.m_Type0) is null) AddComponent(rc.m_Type0);
            // A second component of a type marked DisallowMultipleComponent is added anyway, while
            // Unity refuses it.
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            Cloner.ApplyDefaults(c, c.GetType(), 0);
            comps.Add(c);
            EngineHost.components.Add(c);
            if (activeInHierarchy) Lifecycle.Wake(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string className)
        {
            Type t = FindComponentType(className);
            if (t == null) { Debug.LogError("AddComponent: class '" + className + "' not found"); return null; }
            return AddComponent(t);
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        static Type FindComponentType(string name)
        {
            if (typeCache.TryGetValue(name, out Type found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                    {
                        typeCache[name] = t;
                        return t;
                    }
            }
            return null;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps) if (!c.destroyed && c is T t) return t;
            return default(T);
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in comps) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (Component c in comps) if (!c.destroyed && c is T t) r.Add(t);
            return r.ToArray();
        }

        IEnumerable<Component> ComponentsInChildren(bool includeInactive)
        {
            foreach (GameObject g in Lifecycle.Subtree(this))
                if (includeInactive || g.activeInHierarchy)
                    foreach (Component c in g.comps.ToArray()) if (!c.destroyed) yield return c;
        }

        public Component GetComponentInChildren(Type type)
        {
            foreach (Component c in ComponentsInChildren(false)) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            foreach (Component c in ComponentsInChildren(false)) if (c is T t) return t;
            return default(T);
        }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var r = new List<Component>();
            foreach (Component c in ComponentsInChildren(includeInactive)) if (type.IsInstanceOfType(c)) r.Add(c);
            return r.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var r = new List<T>();
            foreach (Component c in ComponentsInChildren(includeInactive)) if (c is T t) r.Add(t);
            return r.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) { Messages.Send(this, methodName, null, SendMessageOptions.RequireReceiver, 0); }
        public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver, 0); }
        public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, options, 0); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, options, 0); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, options, 1); }
        public void BroadcastMessage(string methodName) { Messages.Send(this, methodName, null, SendMessageOptions.RequireReceiver, 2); }
        public void BroadcastMessage(string methodName, object value) { Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver, 2); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, options, 2); }

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] parts = name.Split('/');
            bool fromRoot = parts[0].Length == 0;
            int first = fromRoot ? 1 : 0;
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[first]) continue;
                if (fromRoot && !(go.tr.par is null)) continue;
                Transform t = go.tr;
                for (int i = first + 1; i < parts.Length && !(t is null); i++) t = t.FindChild(parts[i]);
                if (!(t is null) && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        /// <summary>
        /// A tag that no object carries just gives null here, while Unity throws for a tag not
        /// defined in the project's tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.objects)
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// An undefined tag gives an empty array here, while Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var r = new List<GameObject>();
            foreach (GameObject go in EngineHost.objects)
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy) r.Add(go);
            return r.ToArray();
        }

        // ---- Unity 4 shortcuts ----
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
    }
}
