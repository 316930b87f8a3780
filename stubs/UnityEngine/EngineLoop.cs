// Stand-in for the Unity engine: the frame loop (Start, Update, Invoke, coroutines) on simulated
// time, and Time. The host (stubs/Player) resets it for a new scene and runs its frames.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static int frames;

        /// <summary>A fixed 1/60 s a frame.</summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return (float)Now; } }
        internal static double Now { get { return frames / 60.0; } }
    }

    public static class EngineLoop
    {
        internal struct Pending
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();

        /// <summary>Empties the scene and sets time back to 0.</summary>
        public static void Reset()
        {
            GameObject.roots.Clear();
            coroutines.Clear();
            invokes.Clear();
            behaviours.Clear();
            toStart.Clear();
            Time.frames = 0;
            Input.Clear();
        }

        internal static void Register(MonoBehaviour b)
        {
            behaviours.Add(b);
            toStart.Add(b);
        }

        /// <summary>One frame: Start of new behaviours, Update, due Invokes, then the coroutines.</summary>
        public static void Frame()
        {
            Time.frames++;
            foreach (MonoBehaviour b in toStart.ToArray())
            {
                if (b.gameObject.activeInHierarchy)
                {
                    toStart.Remove(b);
                    Guard(() => b.Call("Start"));
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.gameObject.activeInHierarchy && !toStart.Contains(b))
                {
                    Guard(() => b.Call("Update"));
                }
            }
            foreach (Pending p in invokes.ToArray())
            {
                if (p.time <= Time.Now + 1e-6)
                {
                    invokes.Remove(p);
                    Guard(() => p.target.Call(p.method));
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && (c.waitOn != null ? c.waitOn.done : Time.frames >= c.readyFrame && Time.Now + 1e-6 >= c.readyTime))
                {
                    Step(c);
                }
            }
            Input.EndFrame();
        }

        /// <summary>Runs the routine up to its next yield and notes what it waits for.</summary>
        internal static void Step(Coroutine c)
        {
            c.waitOn = null;
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more || c.done)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            object current = c.routine.Current;
            c.readyFrame = Time.frames + 1;
            c.readyTime = 0;
            if (current is WaitForSeconds w)
            {
                c.readyTime = Time.Now + w.seconds;
            }
            else if (current is Coroutine inner)
            {
                c.waitOn = inner;
            }
        }

        internal static void StopWhere(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.FindAll(match))
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        /// <summary>As in the engine, an exception in a script is logged and the frame goes on.</summary>
        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogError(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }
    }
}
