// Stand-in for the engine's own part (what Unity does around the scripts): the scene's objects, a
// frame loop on simulated time, coroutines, trigger messages and serialized-field wiring. The
// example and the tests both play a level through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static readonly List<GameObject> Objects = new();
        public static readonly List<string> Log = new();
        public static bool Quit;

        static readonly List<Routine> routines = new();
        static readonly HashSet<MonoBehaviour> started = new();
        static long frameCount;

        class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new();
            public float wakeAt;
            public AsyncOperation operation;
        }

        /// <summary>One frame: Start where not yet run, then Update, then the coroutines that are due.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = FrameTime;
            Time.time = (float)(frameCount * (double)FrameTime);
            var behaviours = Objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
            foreach (var behaviour in behaviours)
                if (behaviour.gameObject.activeSelf && started.Add(behaviour))
                    Send(behaviour, "Start");
            foreach (var behaviour in behaviours)
                if (behaviour.gameObject.activeSelf && behaviour.enabled)
                    Send(behaviour, "Update");
            foreach (var routine in routines.ToArray())
                if (routines.Contains(routine))
                    Step(routine);
        }

        /// <summary>Runs frames for the given simulated seconds, stopping early when the game quits.</summary>
        public static void Run(float seconds)
        {
            for (long frames = (long)Math.Round(seconds / FrameTime); frames > 0 && !Quit; frames--)
                Frame();
        }

        /// <summary>Sends OnTriggerEnter to the target's components, with the other object's collider.</summary>
        public static void Trigger(GameObject target, GameObject other)
        {
            var collider = other.GetComponent<Collider>();
            foreach (var component in target.components.ToArray())
                Send(component, "OnTriggerEnter", collider);
        }

        /// <summary>Sets fields by name, as a scene sets a behaviour's serialized fields.</summary>
        public static T Set<T>(T target, params (string field, object value)[] fields)
        {
            foreach (var (field, value) in fields)
                target.GetType().GetField(field, Members).SetValue(target, value);
            return target;
        }

        /// <summary>Destroys every object, as loading another scene does.</summary>
        public static void Clear()
        {
            foreach (var gameObject in Objects.ToArray())
                gameObject.SetActive(false);
            Objects.Clear();
            routines.Clear();
            started.Clear();
        }

        internal static void Send(Component component, string message, params object[] args) =>
            component.GetType().GetMethod(message, Members)?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);

        internal static void Disable(Component component)
        {
            Send(component, "OnDisable");
            if (component is MonoBehaviour behaviour)
                StopRoutines(behaviour);
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator enumerator)
        {
            var routine = new Routine { owner = owner };
            routine.stack.Push(enumerator);
            routines.Add(routine);
            Step(routine);
        }

        internal static void StopRoutines(MonoBehaviour owner) => routines.RemoveAll(r => r.owner == owner);

        internal static IEnumerator DestroyAfter(GameObject gameObject, float seconds)
        {
            if (seconds > 0)
                yield return new WaitForSeconds(seconds);
            gameObject.SetActive(false);
            Objects.Remove(gameObject);
        }

        internal static void Print(string level, object message)
        {
            string line = level + ": " + message;
            lock (Log)
                Log.Add(line);
            Console.WriteLine(line);
        }

        // Runs a coroutine to its next wait: null waits a frame, WaitForSeconds until that time,
        // an AsyncOperation until it is done, and a nested IEnumerator runs to its end first.
        static void Step(Routine routine)
        {
            if (Time.time < routine.wakeAt || routine.operation is { isDone: false })
                return;
            routine.operation = null;
            while (routine.stack.Count > 0)
            {
                var top = routine.stack.Peek();
                if (!top.MoveNext())
                {
                    routine.stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested:
                        routine.stack.Push(nested);
                        continue;
                    case WaitForSeconds wait:
                        routine.wakeAt = Time.time + wait.seconds;
                        return;
                    case AsyncOperation operation:
                        routine.operation = operation;
                        return;
                    default:
                        return;
                }
            }
            routines.Remove(routine);
        }
    }
}
