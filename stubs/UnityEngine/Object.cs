// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object
// (Instantiate, Destroy, FindObjectsOfType, and a destroyed object that compares equal to null).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of GameObjects, components and ScriptableObjects. As in Unity, an object that was
    /// destroyed compares equal to null.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Copies a GameObject with its whole hierarchy, or a component (its GameObject is copied
        /// and the copy's matching component returned). The copy sits at the root, at the
        /// original's world position and rotation.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false);
        }

        /// <summary>
        /// As Instantiate(original), with the copy a child of parent at the original's local
        /// position, rotation and scale.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true);
        }

        /// <summary>
        /// Destroys a GameObject (with its children) or a component at the end of the current
        /// frame; from outside a frame, at once.
        /// </summary>
        public static void Destroy(Object obj)
        {
            EngineLoop.Destroy(obj);
        }

        /// <summary>
        /// Components of type T on GameObjects active in the hierarchy (disabled behaviours included).
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineLoop.objects)
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is T t && !c.destroyed)
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }
    }
}
