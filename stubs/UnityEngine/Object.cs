// Stand-in for the Unity engine, not the engine: objects, game objects and components, with the
// engine's lifecycle calls (Awake, OnEnable, OnDisable, OnDestroy) sent by method name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Acts at once, unlike Unity, which destroys at the end of the frame. Here the object
        /// already compares equal to null, and OnDisable and OnDestroy have already run, when this
        /// returns.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var component = obj as Component;
            if (component != null)
            {
                component.gameObject.RemoveComponent(component);
            }
            else if (obj is GameObject go && go != null)
            {
                go.DestroyTree();
            }
        }

        /// <summary>
        /// A destroyed object compares equal to null, as in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
        }

        public Transform transform { get; private set; }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            _activeSelf = value;
            SendActivation();
        }

        /// <summary>
        /// Brings every behaviour here and below in line with its active state, parents first.
        /// </summary>
        internal void SendActivation()
        {
            foreach (var behaviour in _components.OfType<Behaviour>().ToArray())
            {
                behaviour.Refresh();
            }
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.SendActivation();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(string type)
        {
            Type found = FindType(type);
            return found == null ? null : AddComponent(found);
        }

        /// <summary>
        /// A RectTransform takes the place of the Transform, keeping its parent and local scale.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(transform is RectTransform))
                {
                    var rect = new RectTransform();
                    rect.TakePlaceOf(transform);
                    _components[_components.IndexOf(transform)] = rect;
                    rect.gameObject = this;
                    transform = rect;
                }
                return transform;
            }
            // DisallowMultipleComponent is ignored, so a second copy is added. Unity refuses to
            // add one to an object that already has it.
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (component is Behaviour behaviour)
            {
                Behaviour.all.Add(behaviour);
                behaviour.Refresh();
            }
            return component;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            _components.Add(component);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(type.IsInstanceOfType);
        }

        public Component GetComponent(string type)
        {
            Type found = FindType(type);
            return found == null ? null : GetComponent(found);
        }

        public T[] GetComponents<T>()
        {
            return _components.OfType<T>().ToArray();
        }

        internal void CollectInChildren<T>(bool includeInactive, List<T> result)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            result.AddRange(_components.OfType<T>());
            foreach (var child in transform.children)
            {
                child.gameObject.CollectInChildren(includeInactive, result);
            }
        }

        internal void RemoveComponent(Component component)
        {
            component.destroyed = true;
            if (component is Behaviour behaviour)
            {
                behaviour.Destroyed();
            }
            _components.Remove(component);
        }

        internal void DestroyTree()
        {
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            foreach (var component in _components.ToArray())
            {
                RemoveComponent(component);
            }
            if (transform.parent != null)
            {
                transform.parent.children.Remove(transform);
            }
            destroyed = true;
        }

        private static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == typeof(Component).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        /// <summary>
        /// Only the getter is overridden, so setting a component's name writes the inherited field
        /// that this getter never reads, and the object keeps its name. In Unity, setting
        /// Component.name renames the GameObject.
        /// </summary>
        public override string name
        {
            get { return gameObject.name; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            GetComponentsInChildren(includeInactive, result);
            return result.ToArray();
        }

        /// <summary>
        /// This object first, then its children depth first; with includeInactive false, objects
        /// inactive in the hierarchy are skipped.
        /// </summary>
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            gameObject.CollectInChildren(includeInactive, result);
        }
    }

    public class Behaviour : Component
    {
        internal static readonly List<Behaviour> all = new List<Behaviour>();

        private bool _enabled = true;
        private bool _awake;
        internal bool started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                Refresh();
            }
        }

        /// <summary>
        /// True between OnEnable and OnDisable.
        /// </summary>
        internal bool isActiveAndEnabled { get; private set; }

        /// <summary>
        /// Awake once the object is first active; OnEnable or OnDisable when enabled and active in
        /// the hierarchy together change.
        /// </summary>
        internal void Refresh()
        {
            bool active = !destroyed && gameObject.activeInHierarchy;
            if (active && !_awake)
            {
                _awake = true;
                Call("Awake");
            }
            bool live = active && _enabled;
            if (live != isActiveAndEnabled)
            {
                isActiveAndEnabled = live;
                Call(live ? "OnEnable" : "OnDisable");
            }
        }

        internal void Destroyed()
        {
            Refresh();
            if (_awake)
            {
                Call("OnDestroy");
            }
            all.Remove(this);
        }

        /// <summary>
        /// Calls the parameterless method of that name, private ones included, most derived first.
        /// </summary>
        internal void Call(string method)
        {
            MethodInfo info = null;
            for (Type type = GetType(); info == null && type != typeof(Component); type = type.BaseType)
            {
                info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            if (info != null)
            {
                ((Action)info.CreateDelegate(typeof(Action), this))();
            }
        }
    }
}
