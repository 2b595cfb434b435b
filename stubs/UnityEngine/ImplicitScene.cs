// Stand-in for Unity's scene loading and Instantiate copying (engine): fills scene fields as a scene file would (DESIGN 5) and copies hierarchies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    // The fields a scene file would have set: a blank object for a GameObject or component, a blank asset, an array
    // or list (of one blank asset where it holds art or sounds, else empty), an empty string, a new instance of a
    // [Serializable] class.
    internal static class SceneFiller
    {
        const int MaxDepth = 4;
        static readonly List<object> s_Chain = new List<object>();

        internal static void Fill(Component c)
        {
            FillObject(c, c.gameObject);
        }

        static void FillObject(object target, GameObject owner)
        {
            s_Chain.Add(target);
            try
            {
                foreach (FieldInfo f in SerializedFields(target.GetType()))
                {
                    if (f.GetValue(target) != null)
                    {
                        continue;
                    }
                    if (typeof(Object).IsAssignableFrom(f.FieldType) && f.IsDefined(typeof(HideInInspector), true))
                    {
                        continue;
                    }
                    // In Unity a reference field the scene leaves unassigned loads as null; here a
                    // null GameObject, Transform, component or asset field gets a blank object
                    // instead, unless it is an Object field marked HideInInspector or the depth
                    // limit stops it.
                    object value = Make(f.FieldType, f.Name, owner);
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
            finally
            {
                s_Chain.RemoveAt(s_Chain.Count - 1);
            }
        }

        // The game's serialized fields: public or [SerializeField], not [NonSerialized], declared outside the stand-ins.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        static bool IsAsset(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract && type != typeof(GameObject)
                && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type);
        }

        static object Make(Type type, string name, GameObject owner)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            // A collection of art or sounds (clips to pick from) holds one blank asset; any other is empty.
            if (type.IsArray)
            {
                if (type.GetArrayRank() != 1)
                {
                    return null;
                }
                Type element = type.GetElementType();
                Array array = Array.CreateInstance(element, IsAsset(element) ? 1 : 0);
                if (array.Length == 1)
                {
                    array.SetValue(Make(element, name, owner), 0);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                Type element = type.GetGenericArguments()[0];
                if (IsAsset(element))
                {
                    list.Add(Make(element, name, owner));
                }
                return list;
            }
            if (type.IsAbstract || type.IsInterface || type.IsValueType || type.IsGenericTypeDefinition)
            {
                return null;
            }
            if (typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // A reference back to an object being filled (a cycle) points at that object.
                foreach (object o in s_Chain)
                {
                    if (type.IsInstanceOfType(o))
                    {
                        return o;
                    }
                }
            }
            if (type == typeof(GameObject))
            {
                return GameObject.MakeBlank(name, owner);
            }
            // Unity creates nested [Serializable] class instances several levels deeper than this.
            // Here none is made once four objects are on the chain. For a component holding class
            // A, which holds B, which holds C, a class field of C stays null.
            if (s_Chain.Count >= MaxDepth && !typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return GameObject.MakeBlank(name, owner).transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (s_Chain.Count >= MaxDepth)
                {
                    return null;
                }
                return GameObject.MakeBlank(name, owner).AddComponentInternal(type, true);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = name;
                if (s_Chain.Count < MaxDepth)
                {
                    FillObject(so, owner);
                }
                return so;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            if (type.IsClass && type.IsSerializable && type.Assembly != typeof(object).Assembly && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object instance = Activator.CreateInstance(type, true);
                FillObject(instance, owner);
                return instance;
            }
            return null;
        }
    }

    // Object.Instantiate: copies a GameObject with its children and components (or an asset). Fields are copied
    // as Unity's serialization copies them; references into the copied hierarchy point at the copies.
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = asset;
                CopyFields(original, asset, map);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            GameObject root = CopyHierarchy(source, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            root.m_ActiveSelf = false;
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
            }
            if (placed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            root.m_ActiveSelf = source.m_ActiveSelf;
            EngineLoop.ActiveChanged(root, false);
            return (Object)map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.m_Blank = source.m_Blank;
            copy.tag = source.tag;
            copy.layer = source.layer;
            Transform from = source.transform;
            Transform to = copy.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            ((RectTransform)to).m_SizeDelta = ((RectTransform)from).m_SizeDelta;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = copy;
                copy.components.Add(cc);
                if (cc is MonoBehaviour mb)
                {
                    EngineLoop.behaviours.Add(mb);
                }
                if (c is Behaviour b)
                {
                    ((Behaviour)cc).m_Enabled = b.m_Enabled;
                }
                map[c] = cc;
            }
            foreach (Transform child in from.children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.m_Parent = to;
                to.children.Add(childCopy.transform);
            }
            return copy;
        }

        // The stand-ins' own components keep all their state; the game's classes their serialized fields.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (standIn || (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))))
                    {
                        f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
                    }
                }
            }
        }

        static object CloneValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            if (value is UnityEventBase)
            {
                // Listeners added at run time are not copied.
                return Activator.CreateInstance(value.GetType(), true);
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string || value is Type)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                if (copy.Rank == 1)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
                    }
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CloneValue(item, map, depth + 1));
                }
                return list;
            }
            // Unity does not serialize dictionaries, so its Instantiate leaves such a field as the
            // copy's own constructor set it. Here a dictionary with a parameterless constructor is
            // rebuilt: its keys are shared and its values are cloned.
            if (value is IDictionary dictionary && type.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                {
                    copy[entry.Key] = CloneValue(entry.Value, map, depth + 1);
                }
                return copy;
            }
            if (type.IsSerializable && type.Assembly != typeof(object).Assembly && depth < 8)
            {
                // Unity's serializer keeps no references between plain [Serializable] instances.
                // Two fields sharing one instance get two copies, and a null field comes back as a
                // new instance. Here the map keeps a shared instance shared in the clone, and a
                // null field stays null.
                if (map.TryGetValue(value, out object done))
                {
                    return done;
                }
                object copy = s_MemberwiseClone.Invoke(value, null);
                map[value] = copy;
                foreach (FieldInfo f in SceneFiller.SerializedFields(type))
                {
                    f.SetValue(copy, CloneValue(f.GetValue(value), map, depth + 1));
                }
                return copy;
            }
            return value;
        }

        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
    }
}
