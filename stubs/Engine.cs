// The Unity stand-in's frame loop: its own small API, driven by the example and the tests in place
// of the engine's player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60;

        // The builders of the scenes that LoadSceneAsync loads, by build index.
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(int index, AsyncOperation operation)> sceneLoads = new List<(int, AsyncOperation)>();
        static readonly List<(GameObject target, double time)> destroys = new List<(GameObject, double)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static double time;
        static int frameCount;

        class Coroutine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public double resumeTime;
            public int yieldFrame;
            public AsyncOperation operation;
        }

        // Destroys every object, kept ones too, and sets the clock back: a fresh start.
        public static void Reset()
        {
            objects.ToList().ForEach(Remove);
            sceneLoads.Clear();
            destroys.Clear();
            coroutines.Clear();
            time = 0;
            frameCount = 0;
            Time.timeScale = 1;
        }

        public static void LoadScene(int index)
        {
            objects.Where(o => !o.keep).ToList().ForEach(Remove);
            Scenes[index]();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            // Every frame here is a fixed 1/60 s of real time, so deltaTime is that times
            // timeScale; Unity measures how long each frame really took.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            time += Time.deltaTime;
            frameCount++;
            List<MonoBehaviour> live = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in live.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in live)
            {
                Call(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.owner == null)
                {
                    coroutines.Remove(coroutine);
                }
                else if (coroutine.yieldFrame < frameCount && coroutine.resumeTime <= time + 1e-6 && (coroutine.operation == null || coroutine.operation.isDone))
                {
                    Step(coroutine);
                }
            }
            foreach ((GameObject target, double due) in destroys.ToList().Where(d => d.time <= time + 1e-6))
            {
                destroys.Remove((target, due));
                Remove(target);
            }
            // The whole load happens at the end of the same frame and isDone is set at once here;
            // Unity loads asynchronously over later frames.
            foreach ((int index, AsyncOperation operation) in sceneLoads.ToList())
            {
                sceneLoads.Remove((index, operation));
                LoadScene(index);
                operation.isDone = true;
            }
        }

        // Delivers OnApplicationFocus, OnApplicationPause and the like to every object.
        public static void Broadcast(string methodName, object value)
        {
            objects.ToList().ForEach(o => o.SendMessage(methodName, value));
        }

        // Calls a message by name at any access level, on a live and enabled MonoBehaviour.
        internal static void Call(Component component, string methodName, params object[] args)
        {
            if (component is MonoBehaviour behaviour && behaviour.enabled && component != null)
            {
                component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null)?.Invoke(component, args);
            }
        }

        internal static void Destroy(GameObject target, float delay)
        {
            destroys.Add((target, time + delay));
        }

        static void Remove(GameObject target)
        {
            if (target.destroyed)
            {
                return;
            }
            // Only OnDisable is sent on removal here; Unity also calls OnDestroy on the object's
            // scripts.
            target.components.ForEach(c => Call(c, "OnDisable"));
            target.destroyed = true;
            objects.Remove(target);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
        }

        // Runs the coroutine to its next wait: null waits a frame, WaitForSeconds scaled time, an
        // AsyncOperation until it is done; a nested IEnumerator runs to its end first.
        static void Step(Coroutine coroutine)
        {
            coroutine.operation = null;
            while (coroutine.stack.Count > 0)
            {
                IEnumerator routine = coroutine.stack.Peek();
                if (!routine.MoveNext())
                {
                    coroutine.stack.Pop();
                }
                else if (routine.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                }
                else
                {
                    coroutine.resumeTime = time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
                    coroutine.operation = routine.Current as AsyncOperation;
                    coroutine.yieldFrame = frameCount;
                    return;
                }
            }
            coroutines.Remove(coroutine);
        }
    }
}
