// Part of the stand-in for the Unity engine: a GameObject with its name, active state, components
// and place in the hierarchy (through its Transform).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary>Every live GameObject, roots and children alike.</summary>
        internal static readonly List<GameObject> All = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        /// <summary>A prefab's tree stays asleep; its instances wake.</summary>
        internal bool isPrefab;
        internal bool keptOnLoad;
        private readonly Transform transformComponent;

        /// <summary>
        /// This stub accepts and compares any string as a tag, unlike Unity, which throws when a
        /// tag that is not defined in the project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform))
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            All.Add(this);
            Type transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            transformComponent = (Transform)Activator.CreateInstance(transformType, true);
            transformComponent.gameObject = this;
            this.components.Add(transformComponent);
            foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return transformComponent; }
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
            get { return activeSelfValue && !destroyed && !isPrefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            if (!wasActive && activeInHierarchy)
            {
                RunActivation();
            }
            else if (wasActive && !activeInHierarchy)
            {
                RunDeactivation();
            }
        }

        /// <summary>Sends Awake and OnEnable to the components of the active part of this tree that have not had them.</summary>
        internal void RunActivation()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Behaviour behaviour in components.OfType<Behaviour>().ToArray())
            {
                behaviour.Activate();
            }
            foreach (Transform child in transform.Children.ToArray())
            {
                child.gameObject.RunActivation();
            }
        }

        internal void RunDeactivation()
        {
            foreach (Behaviour behaviour in components.OfType<Behaviour>().ToArray())
            {
                behaviour.Deactivate();
            }
            foreach (Transform child in transform.Children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.RunDeactivation();
                }
            }
        }

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is Behaviour behaviour && activeInHierarchy)
            {
                behaviour.Activate();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        /// <summary>Active in its own hierarchy, a prefab's included: a prefab asset's active objects are searched too, as in Unity.</summary>
        private bool ActiveInOwnHierarchy
        {
            get { return activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.ActiveInOwnHierarchy); }
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !ActiveInOwnHierarchy)
            {
                return;
            }
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform.Children)
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.gameObject.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default(T);
        }

        #endregion

        #region Find

        /// <summary>The active GameObject with this name, or null.</summary>
        public static GameObject Find(string name)
        {
            // This stub only matches the whole name, unlike Unity, which reads a name containing
            // '/' as a path down the hierarchy, the way a file path is read.
            return All.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        #endregion

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                RunDeactivation();
            }
            // Its own components go first: their OnDestroy may still reach the children, as in Unity.
            foreach (Component component in components.Where(c => c != transformComponent).ToArray())
            {
                component.DestroyNow();
            }
            foreach (Transform child in transform.Children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            transform.SetParent(null);
            transformComponent.destroyed = true;
            All.Remove(this);
            base.DestroyNow();
        }
    }
}
