// Plain stand-in for UnityEngine's GameObject, Component and Behaviour, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, asset;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            Attach(transform = new Transform());
            EngineHost.objects.Add(this);
            Array.ForEach(components, t => AddComponent(t));
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            EngineHost.ActiveChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            comps.Add(c);
        }

        // Wakes the component at once outside EngineHost.Build.
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (EngineHost.hold == 0 && !asset && activeInHierarchy)
            {
                EngineHost.Wake(c);
            }
            return c;
        }

        // Only components and interfaces can be asked for, as in the engine.
        public T GetComponent<T>() => typeof(Component).IsAssignableFrom(typeof(T)) || typeof(T).IsInterface ? comps.OfType<T>().FirstOrDefault()
            : throw new ArgumentException("GetComponent requires that the requested component '" + typeof(T).Name + "' derives from MonoBehaviour or Component or is an interface.");
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();
        public T GetComponentInParent<T>(bool includeInactive = false) =>
            Chain().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).FirstOrDefault();

        // This object and everything under it, parents first; or this object and those above it.
        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);
        IEnumerable<GameObject> Chain() => transform.parent == null ? new[] { this } : transform.parent.gameObject.Chain().Prepend(this);

        static IEnumerable<GameObject> Live => EngineHost.Scene.Where(g => g.activeInHierarchy);
        /// <summary>
        /// Matches the name alone, so a path such as a/b finds nothing, unlike Unity, whose Find
        /// walks the hierarchy when the name contains a slash.
        /// </summary>
        public static GameObject Find(string name) => Live.FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag that no object carries gives null even if it was never defined, unlike Unity,
        /// which throws for a tag missing from the tag manager.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Live.FirstOrDefault(g => g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public class Component : Object
    {
        internal bool awoken, live, started;
        internal virtual bool On => true;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal override bool On => m_Enabled;
        public bool isActiveAndEnabled => live;

        // false -> true sends OnEnable, true -> false OnDisable, once the object is awake and active.
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                bool was = m_Enabled;
                m_Enabled = value;
                if (was != value && awoken && EngineHost.hold == 0 && gameObject.activeInHierarchy)
                {
                    (value ? (Action<Component>)EngineHost.Wake : EngineHost.Sleep)(this);
                }
            }
        }
    }
}
