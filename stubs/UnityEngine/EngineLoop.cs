// Stand-in for the Unity engine: the player loop. Host only (no such class in Unity): the host
// resets the scene, steps simulated time and presses keys through it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene in frames of 1/60 s of simulated time, never the wall clock. A frame makes
    /// the pending key presses current, runs the fixed steps that scaled time has reached
    /// (FixedUpdate, then physics), then Start where due, Update, due invokes and coroutines,
    /// and destroys what Destroy was given.
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>Set by Application.Quit; Run steps no further frames once it is set.</summary>
        public static bool quitRequested;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static double time, unscaledTime, fixedTime;
        internal static float deltaTime, unscaledDeltaTime;
        internal static int frameCount;
        internal static bool inFixedStep;

        /// <summary>Scaled time as Time.time gives it: the fixed-step time inside a fixed step.</summary>
        internal static double now
        {
            get { return inFixedStep ? fixedTime : time; }
        }
        static bool inFrame;
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        const double FrameTime = 1.0 / 60.0, Epsilon = 1e-6;

        /// <summary>
        /// Destroys every object (no messages are sent) and clears time, input, the quit request
        /// and the prefs held in memory; the player is signed out of the game service.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            Physics2D.colliders.Clear();
            Physics2D.bodies.Clear();
            Physics2D.contacts.Clear();
            Coroutines.running.Clear();
            invokes.Clear();
            doomed.Clear();
            time = unscaledTime = fixedTime = 0;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            inFixedStep = inFrame = false;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Input.Clear();
            quitRequested = false;
            PlayerPrefs.ClearMemory();
            ((SocialPlatforms.LocalUser)Social.localUser).authenticated = false;
        }

        /// <summary>
        /// Steps the frames that fit in the given seconds of simulated time.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !quitRequested; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// Holds a key down; GetKeyDown sees it during the next frame.
        /// </summary>
        public static void Press(KeyCode key)
        {
            if (Input.held.Add(key))
            {
                Input.pendingDown.Add(key);
            }
        }

        /// <summary>
        /// Lets a key go; GetKeyUp sees it during the next frame.
        /// </summary>
        public static void Release(KeyCode key)
        {
            if (Input.held.Remove(key))
            {
                Input.pendingUp.Add(key);
            }
        }

        static void Frame()
        {
            inFrame = true;
            frameCount++;
            unscaledDeltaTime = (float)FrameTime;
            unscaledTime += FrameTime;
            deltaTime = (float)FrameTime * Time.timeScale;
            time += FrameTime * Time.timeScale;
            Input.BeginFrame();
            RunStarts();
            while (Time.fixedDeltaTime > 0 && fixedTime + Time.fixedDeltaTime <= time + Epsilon)
            {
                fixedTime += Time.fixedDeltaTime;
                inFixedStep = true;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (Runs(mb))
                    {
                        mb.CallFixedUpdate();
                    }
                }
                Physics2D.Step(Time.fixedDeltaTime);
                inFixedStep = false;
            }
            RunStarts();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Runs(mb))
                {
                    mb.CallUpdate();
                }
            }
            RunInvokes();
            Coroutines.Resume();
            inFrame = false;
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(o);
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => o.destroyed);
            Physics2D.colliders.RemoveAll(o => o.destroyed);
            Physics2D.bodies.RemoveAll(o => o.destroyed);
        }

        static bool Runs(MonoBehaviour mb)
        {
            return mb.started && !mb.destroyed && mb.enabled && mb.gameObject.live;
        }

        /// <summary>
        /// Calls Start on each enabled, active script that has not started; a Start that returns
        /// an IEnumerator runs as a coroutine.
        /// </summary>
        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.live)
                {
                    mb.started = true;
                    if (mb.Call("Start") is IEnumerator routine)
                    {
                        Coroutines.Start(mb, routine);
                    }
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, now + delay));
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            invokes.RemoveAll(i => i.owner == (object)owner);
        }

        static void RunInvokes()
        {
            List<(MonoBehaviour owner, string method, double at)> due = invokes.FindAll(i => time >= i.at - Epsilon);
            due.Sort((a, b) => a.at.CompareTo(b.at));
            foreach ((MonoBehaviour owner, string method, double at) i in due)
            {
                if (invokes.Remove(i) && !i.owner.destroyed)
                {
                    i.owner.Call(i.method);
                }
            }
        }

        /// <summary>
        /// Brings the scripts of go and its children in line with whether each is now active in
        /// the hierarchy: Awake (first time) and OnEnable when it starts, OnDisable, stopped
        /// coroutines and ended trigger contacts when it stops.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now == go.live)
            {
                return;
            }
            go.live = now;
            foreach (Component c in go.components.ToArray())
            {
                if (go.live != now)
                {
                    break;
                }
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (now)
                    {
                        Activate(mb);
                    }
                    else
                    {
                        if (mb.enabled && mb.awoken)
                        {
                            mb.Call("OnDisable");
                        }
                        Coroutines.StopAll(mb);
                    }
                }
                else if (c is Collider2D col && !now)
                {
                    Physics2D.Detach(col);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        /// <summary>
        /// Awake (the first time) and OnEnable for a script whose object is active in the hierarchy.
        /// </summary>
        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                mb.Call("Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.live)
            {
                mb.Call("OnEnable");
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!Object.IsNull(obj))
            {
                if (inFrame)
                {
                    doomed.Add(obj);
                }
                else
                {
                    DestroyNow(obj);
                }
            }
        }

        static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.dying = true;
                Refresh(go);
                go.transform.Attach(null);
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && mb.gameObject.live)
                {
                    mb.Call("OnDisable");
                }
                else if (c is Collider2D col)
                {
                    Physics2D.Detach(col);
                }
                Forget(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                Forget(c);
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                CancelInvokes(mb);
            }
        }

        /// <summary>
        /// Prints an exception as Unity's console does: type, message, then the stack.
        /// </summary>
        internal static void LogException(Exception e)
        {
            Console.Out.WriteLine(e.GetType().Name + ": " + e.Message);
            if (e.StackTrace != null)
            {
                foreach (string line in e.StackTrace.Split('\n'))
                {
                    Console.Out.WriteLine(line.TrimEnd());
                }
            }
        }

        internal static void LogError(string message)
        {
            Console.Out.WriteLine(message);
        }
    }
}
