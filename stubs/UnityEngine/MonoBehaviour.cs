// Stand-in for the Unity engine: MonoBehaviour, the base of script components. Its messages
// (Awake, OnEnable, Start, Update, FixedUpdate, OnDisable, OnTrigger...2D) are found by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A script component. The engine calls its messages by name, whatever their visibility,
    /// the most derived declaration first; it runs coroutines and delayed invokes.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        Action update, fixedUpdate;
        bool updateFound, fixedUpdateFound;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// The method called name on the runtime type or its bases, the most derived first, or null.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (methods)
            {
                if (!methods.TryGetValue((type, name), out MethodInfo found))
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        foreach (MethodInfo m in t.GetMethods(flags))
                        {
                            if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                            {
                                found = m;
                                if (m.GetParameters().Length == 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    methods[(type, name)] = found;
                }
                return found;
            }
        }

        /// <summary>
        /// Calls a message if the script has it; an exception is printed and play goes on.
        /// Returns what the method returned.
        /// </summary>
        internal object Call(string name, object arg = null)
        {
            MethodInfo m = FindMethod(GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                EngineLoop.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                EngineLoop.LogException(e);
            }
            return null;
        }

        internal void CallUpdate()
        {
            CallCached(ref update, ref updateFound, "Update");
        }

        internal void CallFixedUpdate()
        {
            CallCached(ref fixedUpdate, ref fixedUpdateFound, "FixedUpdate");
        }

        void CallCached(ref Action action, ref bool found, string name)
        {
            if (!found)
            {
                found = true;
                MethodInfo m = FindMethod(GetType(), name);
                if (m != null && m.GetParameters().Length == 0)
                {
                    action = (Action)Delegate.CreateDelegate(typeof(Action), this, m);
                }
            }
            if (action != null)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    EngineLoop.LogException(e);
                }
            }
        }

        /// <summary>
        /// Starts the coroutine method called methodName (with one argument, if given); it runs at
        /// once up to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = FindMethod(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                EngineLoop.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = Call(methodName, value) as IEnumerator;
            return routine == null ? null : Coroutines.Start(this, routine);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        /// <summary>
        /// Calls methodName after time seconds of scaled time, even if the GameObject is inactive then.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddInvoke(this, methodName, time);
        }

        /// <summary>
        /// Cancels every pending Invoke of this script.
        /// </summary>
        public void CancelInvoke()
        {
            EngineLoop.CancelInvokes(this);
        }
    }
}
