// Stand-in for the Unity engine: coroutines (Coroutine, WaitForSeconds, WaitForSecondsRealtime)
// and the scheduler that resumes them once a frame, after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A running coroutine. Yielding it from another coroutine waits until it ends.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        /// <summary>The coroutine that waits for this one to end.</summary>
        internal Coroutine waiter;
        internal bool waitingForChild;
        internal int yieldFrame;
        internal double scaledUntil = double.NegativeInfinity, realUntil = double.NegativeInfinity;
    }

    /// <summary>
    /// Waits the given seconds of scaled time (it does not pass while Time.timeScale is 0).
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Waits the given seconds of unscaled time.
    /// </summary>
    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    /// <summary>
    /// Starts, resumes and stops coroutines.
    /// </summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        const double Epsilon = 1e-6;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                EngineLoop.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            running.Add(c);
            Step(c);
            return c;
        }

        /// <summary>
        /// Runs the coroutine up to its next yield and notes what it waits for. An exception is
        /// printed and ends the coroutine.
        /// </summary>
        static void Step(Coroutine c)
        {
            object yielded;
            try
            {
                if (!c.routine.MoveNext())
                {
                    Finish(c);
                    return;
                }
                yielded = c.routine.Current;
            }
            catch (Exception e)
            {
                EngineLoop.LogException(e);
                Finish(c);
                return;
            }
            if (c.done)
            {
                return;
            }
            c.yieldFrame = EngineLoop.frameCount;
            c.scaledUntil = c.realUntil = double.NegativeInfinity;
            if (yielded is IEnumerator nested)
            {
                yielded = Start(c.owner, nested);
            }
            if (yielded is WaitForSeconds w)
            {
                c.scaledUntil = EngineLoop.now + w.seconds;
            }
            else if (yielded is WaitForSecondsRealtime r)
            {
                c.realUntil = EngineLoop.unscaledTime + r.seconds;
            }
            else if (yielded is Coroutine child && !child.done)
            {
                child.waiter = c;
                c.waitingForChild = true;
            }
        }

        static void Finish(Coroutine c)
        {
            if (c.done)
            {
                return;
            }
            c.done = true;
            running.Remove(c);
            Coroutine waiter = c.waiter;
            if (waiter != null && !waiter.done)
            {
                waiter.waitingForChild = false;
                Step(waiter);
            }
        }

        /// <summary>
        /// Resumes, once a frame, each coroutine whose wait is over.
        /// </summary>
        internal static void Resume()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.done && !c.waitingForChild && c.yieldFrame < EngineLoop.frameCount
                    && EngineLoop.time >= c.scaledUntil - Epsilon && EngineLoop.unscaledTime >= c.realUntil - Epsilon)
                {
                    Step(c);
                }
            }
        }

        /// <summary>
        /// Stops every coroutine of the script; what waits for them stays waiting, as in Unity.
        /// </summary>
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == (object)owner)
                {
                    c.done = true;
                    running.Remove(c);
                }
            }
        }
    }
}
