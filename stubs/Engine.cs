// Stand-in for the Unity engine's player loop: Awake and OnEnable on activation, then each frame Start, Update,
// coroutines, the end of the frame and the destroys, on simulated time. example/ drives it; Unity is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame advances time by a fixed 0.02 s, so one simulated second is always 50 frames;
        /// Unity's frame time varies with the device.
        /// </summary>
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Object> doomed = new List<Object>();
        private static readonly List<Routine> routines = new List<Routine>();
        internal static double time;
        private static int tick, frameTick, endOfFrameTick;

        /// <summary>Exceptions that scripts threw in the loop; Unity logs them and goes on, and so does this.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        public static IEnumerable<GameObject> Objects => objects.Where(o => o != null);

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int yieldedAt;
        }

        /// <summary>Runs one frame; input, if given, runs as the event system does, before the Updates.</summary>
        public static void Frame(Action input = null)
        {
            time += FrameTime;
            frameTick = ++tick;
            List<Behaviour> ready;
            while ((ready = behaviours.Where(b => !b.started && b.awoken && b.enabled && b.gameObject.activeInHierarchy).ToList()).Count > 0)
            {
                foreach (Behaviour behaviour in ready)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            if (input != null) Guard(input);
            foreach (Behaviour behaviour in behaviours.ToList())
            {
                if (behaviour.started && behaviour != null && behaviour.enabled && behaviour.gameObject.activeInHierarchy) Send(behaviour, "Update");
            }
            Resume(false);
            endOfFrameTick = ++tick;
            Resume(true);
            foreach (Object obj in doomed.ToList()) Remove(obj);
            doomed.Clear();
        }

        /// <summary>Runs frames for that much simulated time.</summary>
        public static void Run(float seconds)
        {
            for (double end = time + seconds - 1e-6; time < end;) Frame();
        }

        /// <summary>Sends a message (OnApplicationPause, OnApplicationFocus, OnDisable...) to every active script.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (Behaviour behaviour in behaviours.ToList())
            {
                if (behaviour != null && behaviour.awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy) Send(behaviour, message, args);
            }
        }

        /// <summary>Sends a message to the scripts of one object, as a tap sends OnMouseDown.</summary>
        public static void SendMessage(GameObject target, string message)
        {
            foreach (Behaviour behaviour in target.components.OfType<Behaviour>().ToList()) Send(behaviour, message);
        }

        /// <summary>The app closing: OnDisable of every active script.</summary>
        public static void Quit() => Broadcast("OnDisable");

        /// <summary>Forgets every object, as a new start of the player.</summary>
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            doomed.Clear();
            routines.Clear();
            errors.Clear();
            time = 0;
            tick = frameTick = endOfFrameTick = 0;
            Input.mousePosition = new Vector3(0, 0, 0);
            PlayerPrefs.Forget();
        }

        internal static void Activate(GameObject root)
        {
            foreach (GameObject obj in root.SelfAndDescendants().Where(o => o.activeInHierarchy).ToList())
            {
                foreach (Behaviour behaviour in obj.components.OfType<Behaviour>().ToList()) Wake(behaviour);
            }
        }

        internal static void Wake(Behaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled) Send(behaviour, "OnEnable");
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject copy = Copy(original);
            copy.name = original.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (copy.activeInHierarchy) Activate(copy);
            return copy;
        }

        private static GameObject Copy(GameObject original)
        {
            var copy = new GameObject(original.name);
            copy.components.Clear();
            foreach (Component component in original.components) copy.Attach(component.CloneFor(copy));
            foreach (Transform child in original.transform.children) Copy(child.gameObject).transform.SetParent(copy.transform, false);
            if (!original.activeSelf) copy.SetActive(false);
            return copy;
        }

        private static void Remove(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.SetParent(null, false);
                foreach (GameObject part in gameObject.SelfAndDescendants().ToList())
                {
                    part.components.ForEach(c => c.destroyed = true);
                    part.destroyed = true;
                    objects.Remove(part);
                }
            }
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            if (Step(routine)) routines.Add(routine);
            return new Coroutine();
        }

        private static bool Step(Routine routine)
        {
            routine.yieldedAt = tick;
            return routine.steps.MoveNext();
        }

        private static void Resume(bool endOfFrame)
        {
            foreach (Routine routine in routines.ToList())
            {
                if (routine.owner == null || !routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                    continue;
                }
                object wait = routine.steps.Current;
                // A routine that yielded WaitForEndOfFrame resumes only in the end-of-frame pass;
                // any other yield resumes after the Updates of a later frame.
                if (wait is WaitForEndOfFrame != endOfFrame || routine.yieldedAt >= (endOfFrame ? endOfFrameTick : frameTick)) continue;
                if (wait is CustomYieldInstruction instruction && instruction.keepWaiting) continue;
                bool more = false;
                Guard(() => more = Step(routine));
                if (!more) routines.Remove(routine);
            }
        }

        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        private static void Send(Behaviour behaviour, string message, params object[] args)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                messages[(type, message)] = method;
            }
            if (method != null) Guard(() => method.Invoke(behaviour, args));
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException ? e.InnerException : e;
                errors.Add(cause);
                Console.WriteLine("Exception: " + cause);
            }
        }
    }
}
