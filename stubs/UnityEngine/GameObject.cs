// Stand-in for UnityEngine's GameObject (engine; no rendering): components, activation, tags and the implicit scene's blank objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        // Made on demand for what a scene would have held (DESIGN 5): answers GetComponent<T>() by adding T.
        internal bool m_Blank;
        // A prefab asset: not in the scene, never active in the hierarchy.
        internal bool m_Asset;
        // Kept by DontDestroyOnLoad.
        internal bool m_Keep;
        // A blank root made for an object; it lives and dies with it.
        internal GameObject m_Owner;
        internal List<GameObject> m_Owned;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            base.SetName(name);
            m_Asset = asset;
            // Every new object gets a RectTransform, whereas Unity gives a new GameObject a plain
            // Transform.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            components.Add(m_Transform);
            if (!asset)
            {
                EngineLoop.objects.Add(this);
            }
        }

        // A blank object (DESIGN 5); a root lives as long as its owner (if any).
        internal static GameObject MakeBlank(string name, GameObject owner)
        {
            GameObject go = new GameObject(name);
            go.m_Blank = true;
            if (!IsNull(owner))
            {
                go.m_Owner = owner;
                (owner.m_Owned ??= new List<GameObject>()).Add(go);
            }
            return go;
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Asset || m_Destroyed || !m_ActiveSelf)
                {
                    return false;
                }
                Transform parent = m_Transform.m_Parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            // Calling this on a destroyed object does nothing here, whereas Unity throws a
            // MissingReferenceException.
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            EngineLoop.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponentInternal(componentType, m_Blank);
        }

        // Adds a component; fills its scene fields first where asked, then runs Awake/OnEnable if the object is active.
        internal Component AddComponentInternal(Type componentType, bool fill)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (require.m_Type0 != null && FindComponent(require.m_Type0) == null)
                {
                    AddComponentInternal(require.m_Type0, fill);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineLoop.behaviours.Add(mb);
            }
            if (fill)
            {
                SceneFiller.Fill(c);
            }
            if (activeInHierarchy && !c.m_Destroyed)
            {
                EngineLoop.Awaken(c);
            }
            return c;
        }

        // The first live component of the type, without the blank object's adding.
        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            // On a blank object a missing component is added and returned; Unity's GetComponent
            // gives null when the component is absent.
            if (c == null && m_Blank && !m_Destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                c = AddComponentInternal(type, true);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (!c.m_Destroyed && c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(m_Transform, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
            {
                return;
            }
            found.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.children)
            {
                CollectInChildren(child, includeInactive, found);
            }
        }

        // The active object of that name; where none of that name exists at all, a blank one (DESIGN 5).
        public static GameObject Find(string name)
        {
            bool exists = false;
            foreach (GameObject go in EngineLoop.objects)
            {
                if (go.m_Destroyed || go.name != name)
                {
                    continue;
                }
                if (go.activeInHierarchy)
                {
                    return go;
                }
                exists = true;
            }
            if (exists)
            {
                return null;
            }
            // When no object of that name exists, this returns a new blank object, whereas Unity's
            // GameObject.Find returns null.
            return MakeBlank(name, EngineLoop.CurrentOwner());
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in EngineLoop.objects)
            {
                if (!go.m_Destroyed && go.activeInHierarchy && go.tag == tag)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
