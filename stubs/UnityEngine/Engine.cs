// A plain stand-in for the Unity engine's own part, which the host (example/ or a test) drives:
// the scene, the frame step and its message order, Invoke, coroutines and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator body, double due)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        internal static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        internal static double time;
        internal static bool sceneEnded;
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Active() => scene.Where(g => g.activeInHierarchy).ToList();

        static IEnumerable<MonoBehaviour> Behaviours() => Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static bool Live(MonoBehaviour b) => b && b.gameObject.activeInHierarchy;

        /// <summary>Calls a method by name, private ones too, as Unity does; a missing one is skipped.</summary>
        internal static object Call(MonoBehaviour target, string name, params object[] args)
        {
            (Type, string) key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
                methods[key] = method = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method != null && method.GetParameters().Length == args.Length ? method.Invoke(target, args) : null;
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator body)
        {
            // Anything yielded other than WaitForSeconds, including another coroutine, is due at
            // once. A coroutine started during Update therefore resumes later in the same Step and
            // nothing is waited on, unlike Unity, which resumes after a null in the next frame and
            // waits for a yielded coroutine.
            if (body.MoveNext())
                routines.Add((owner, body, time + (body.Current is WaitForSeconds wait ? wait.seconds : 0)));
        }

        /// <summary>Runs one frame of the given length.</summary>
        public static void Step(float seconds)
        {
            time += seconds;
            Time.deltaTime = seconds;
            List<MonoBehaviour> behaviours = Behaviours().ToList();
            // Awake and OnEnable come at the start of the next Step for each behaviour first seen
            // in the active scene, unlike Unity, which calls them as soon as the component is
            // added or its object is instantiated active.
            foreach (MonoBehaviour b in behaviours.Where(b => awoken.Add(b)).ToList())
            {
                Call(b, "Awake");
                Call(b, "OnEnable");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => Live(b) && started.Add(b)))
                Call(b, "Start");
            Triggers();
            foreach (MonoBehaviour b in behaviours.Where(Live))
                Call(b, "Update");
            foreach (var invoke in invokes.Where(i => i.due <= time).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.owner)
                    Call(invoke.owner, invoke.method);
            }
            foreach (var routine in routines.Where(r => r.due <= time).ToList())
            {
                routines.Remove(routine);
                if (routine.owner)
                    Resume(routine.owner, routine.body);
            }
            foreach (MonoBehaviour b in behaviours.Where(Live))
                Call(b, "OnGUI");
            foreach (var destroy in destroys.Where(d => d.due <= time).ToList())
            {
                destroys.Remove(destroy);
                Destroy(destroy.target);
            }
            Input.EndFrame();
            if (sceneEnded)
            {
                string level = Application.loadedLevelName;
                // No level is loaded; the scene is only emptied, with the level's name kept,
                // unlike Unity.
                Clear();
                Application.loadedLevelName = level;
            }
        }

        /// <summary>OnTriggerEnter goes to the behaviours on both sides when two colliders begin to overlap.</summary>
        static void Triggers()
        {
            // Any two overlapping colliders count, with no Rigidbody or trigger setting needed,
            // unlike Unity.
            List<Collider> colliders = Active().SelectMany(g => g.components.OfType<Collider>()).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].Overlaps(colliders[j]))
                        now.Add((colliders[i], colliders[j]));
            foreach ((Collider a, Collider b) in now.Where(pair => !touching.Contains(pair)))
            {
                foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Call(m, "OnTriggerEnter", b);
                foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Call(m, "OnTriggerEnter", a);
            }
            touching = now;
        }

        static void Destroy(Object target)
        {
            if (target is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            if (target is GameObject g)
            {
                g.transform.parent = null;
                Remove(g, true);
            }
        }

        /// <summary>Keeps an object and its children out of the scene, as a prefab until it is instantiated.</summary>
        public static void Hold(GameObject prefab) => Remove(prefab, false);

        static void Remove(GameObject g, bool destroy)
        {
            scene.Remove(g);
            if (destroy)
            {
                g.destroyed = true;
                g.components.ForEach(k => k.destroyed = true);
            }
            foreach (Transform child in g.transform.children)
                Remove(child.gameObject, destroy);
        }

        /// <summary>Ends the application: OnApplicationQuit on every behaviour, then an empty scene.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours())
                Call(b, "OnApplicationQuit");
            Clear();
        }

        /// <summary>Empties the scene, with its pending invokes, coroutines, destroys and loaded level.</summary>
        public static void Clear()
        {
            scene.Clear();
            invokes.Clear();
            routines.Clear();
            destroys.Clear();
            touching.Clear();
            sceneEnded = false;
            Application.loadedLevelName = null;
        }
    }
}
