// Stand-in for the Unity engine: the copying behind Object.Instantiate, done as Unity's
// serialization does it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies a hierarchy: new components (their field initializers run), then the serialized
    /// fields of scripts (public ones; lists and arrays element by element, [Serializable] classes
    /// deep) and every field of the stand-in's own components. A reference to an object of the
    /// copied hierarchy points at its copy; any other is shared.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool keepLocal)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = original is Component oc ? oc.gameObject : (GameObject)original;
            List<Component> sources = new List<Component>();
            GameObject rootCopy = CopyTree(root, map, sources);
            rootCopy.name = root.name + "(Clone)";
            foreach (Component c in sources)
            {
                CopyFields(c, map[c], map, c.GetType().Assembly == typeof(Object).Assembly, 0);
            }
            Transform t = rootCopy.transform;
            if (!keepLocal)
            {
                t.localPos = root.transform.position;
                t.localEuler = root.transform.eulerAngles;
            }
            t.Attach(parent);
            EngineLoop.Refresh(rootCopy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<Component> sources)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.active = source.activeSelf;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                if (c.destroyed)
                {
                    continue;
                }
                Component cc = c is Transform && c.GetType() == typeof(Transform) ? copy.transform : copy.AddRaw(c.GetType());
                map[c] = cc;
                if (c is Transform t)
                {
                    Transform ct = (Transform)cc;
                    ct.localPos = t.localPos;
                    ct.localEuler = t.localEuler;
                    ct.localScl = t.localScl;
                    if (t is RectTransform rt)
                    {
                        ((RectTransform)ct).sizeDelta = rt.sizeDelta;
                    }
                }
                else
                {
                    if (c is Behaviour b)
                    {
                        ((Behaviour)cc).isEnabled = b.isEnabled;
                    }
                    sources.Add(c);
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map, sources).transform.Attach(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Copies the fields of source into copy: with all, every instance field; else those
        /// Unity serializes. Fields of the engine's base classes are left alone.
        /// </summary>
        static void CopyFields(object source, object copy, Dictionary<object, object> map, bool all, int depth)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = source.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    // Only public fields are copied here. Unity's Instantiate also copies private
                    // fields marked [SerializeField]; in this stub such fields keep whatever the
                    // new component's initializers gave them.
                    if (all || (!f.IsInitOnly && f.IsPublic
                                && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serialized(f.FieldType)))
                    {
                        f.SetValue(copy, CopyValue(f.GetValue(source), f.FieldType, map, all, depth));
                    }
                }
            }
        }

        /// <summary>
        /// Whether Unity serializes a field of this type.
        /// </summary>
        static bool Serialized(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                return t.GetArrayRank() == 1 && !e.IsArray && !IsList(e) && Serialized(e);
            }
            if (IsList(t))
            {
                Type e = t.GetGenericArguments()[0];
                return !e.IsArray && !IsList(e) && Serialized(e);
            }
            return (t.IsValueType && t.Assembly == typeof(Object).Assembly) || PlainSerializable(t);
        }

        static bool PlainSerializable(Type t)
        {
            return !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static object CopyValue(object value, Type type, Dictionary<object, object> map, bool all, int depth)
        {
            if (value == null)
            {
                // Unity's serialization never keeps null strings, lists, arrays or plain classes.
                if (all || depth > 7)
                {
                    return null;
                }
                if (type == typeof(string))
                {
                    return "";
                }
                if (type.IsArray)
                {
                    return Array.CreateInstance(type.GetElementType(), 0);
                }
                return IsList(type) || PlainSerializable(type) ? Activator.CreateInstance(type, true) : null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : (Object.IsNull(o) ? null : o);
            }
            Type vt = value.GetType();
            if (vt.IsValueType || value is string || value is Delegate || value is Type)
            {
                return value;
            }
            if (all && map.TryGetValue(value, out object done))
            {
                return done;
            }
            if (value is Array array)
            {
                Array a = Array.CreateInstance(vt.GetElementType(), array.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(CopyValue(array.GetValue(i), vt.GetElementType(), map, all, depth + 1), i);
                }
                return a;
            }
            if (IsList(vt))
            {
                IList list = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, vt.GetGenericArguments()[0], map, all, depth + 1));
                }
                return list;
            }
            if (depth > 7)
            {
                return all ? value : null;
            }
            object copy = all ? RuntimeHelpers.GetUninitializedObject(vt) : Activator.CreateInstance(vt, true);
            if (all)
            {
                map[value] = copy;
            }
            CopyFields(value, copy, map, all, depth + 1);
            return copy;
        }
    }
}
