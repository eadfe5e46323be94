// Stand-in for the Unity engine: GameObject, a named, tagged node of the scene that holds
// components and can be switched on and off.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A scene object: a Transform plus other components. It runs only while active in the
    /// hierarchy, that is active itself with every parent active.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        /// <summary>Whether the scripts last saw this object active in the hierarchy.</summary>
        internal bool live;
        internal bool dying;
        internal bool active = true;

        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// A new active object at the root of the scene.
        /// </summary>
        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            this.live = live;
            transformComponent = (Transform)AddRaw(typeof(Transform));
            EngineLoop.objects.Add(this);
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
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && !dying && active && (transformComponent.parent == null || transformComponent.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Switches the object on or off. Scripts of the objects that become active in the
        /// hierarchy get Awake (the first time) and OnEnable; those that stop get OnDisable and
        /// lose their coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active != value && !destroyed)
            {
                active = value;
                EngineLoop.Refresh(this);
            }
        }

        /// <summary>
        /// Adds a component; a script on an object active in the hierarchy gets Awake and OnEnable
        /// at once. Adding a RectTransform replaces the Transform.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            Component c = AddRaw(typeof(T));
            if (c is MonoBehaviour mb && live)
            {
                EngineLoop.Activate(mb);
            }
            return (T)c;
        }

        internal Component AddRaw(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            if (c is Transform t)
            {
                if (transformComponent != null)
                {
                    t.TakeOver(transformComponent);
                    components[components.IndexOf(transformComponent)] = t;
                    transformComponent.destroyed = true;
                    transformComponent = t;
                    return c;
                }
            }
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineLoop.behaviours.Add(mb);
            }
            else if (c is Collider2D col)
            {
                Physics2D.colliders.Add(col);
            }
            else if (c is Rigidbody2D rb)
            {
                Physics2D.bodies.Add(rb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        /// <summary>
        /// The first T on this object or its parents, looking only at objects active in the hierarchy.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transformComponent; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// The active object with this name, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.objects)
            {
                if (!go.destroyed && go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// Calls methodName on every script of this object (disabled ones included) that has it.
        /// Nothing is sent to an inactive object; an error is printed when no script has the method.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && MonoBehaviour.FindMethod(mb.GetType(), methodName) != null)
                {
                    received = true;
                    mb.Call(methodName, value);
                }
            }
            if (!received)
            {
                EngineLoop.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
