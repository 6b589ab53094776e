// Stand-in for the Unity engine's player loop, for a host program that lays out a scene in code and
// steps it in simulated time. Not Unity; the real engine can't be had here. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The fixed simulated time of one frame, in seconds.</summary>
        public const float frameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading;
        private static int frame;
        private static double time;
        private static readonly HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Unloads the scene, lets build lay out the new one, then runs every Awake and OnEnable
        /// of its active objects in their order, before any Start.</summary>
        public static void Load(Action build)
        {
            Unload();
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (var g in objects.Where(g => g.activeInHierarchy).ToList())
                foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
                    Awaken(m);
        }

        /// <summary>Destroys every object and forgets what was not saved, so the next Load is a new launch.</summary>
        public static void Unload()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList())
                Object.Destroy(g);
            objects.Clear();
            coroutines.Clear();
            touching.Clear();
            DG.Tweening.DOTween.Kill();
            PlayerPrefs.Reload();
            frame = 0;
            time = 0;
        }

        /// <summary>The application quits: OnApplicationQuit runs, then PlayerPrefs are saved.</summary>
        public static void Quit()
        {
            foreach (var m in Object.FindObjectsOfType<MonoBehaviour>())
                Call(m, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds / frameTime); i > 0; i--)
                Step();
        }

        /// <summary>One frame: Start, triggers, Update, coroutines, NavMeshAgents, tweens.</summary>
        public static void Step()
        {
            frame++;
            time += frameTime;
            Time.deltaTime = frameTime;
            foreach (var m in Object.FindObjectsOfType<MonoBehaviour>())
                if (!m.started && m.isActiveAndEnabled)
                {
                    m.started = true;
                    Call(m, "Start");
                }
            Triggers();
            foreach (var m in Object.FindObjectsOfType<MonoBehaviour>())
                if (m.started && m.isActiveAndEnabled)
                    Call(m, "Update");
            foreach (var c in coroutines.ToList())
                if (coroutines.Contains(c) && frame > c.afterFrame && time >= c.resumeAt - 1e-6)
                    Resume(c);
            foreach (var agent in Object.FindObjectsOfType<NavMeshAgent>())
                agent.Move(frameTime);
            DG.Tweening.DOTween.Update(frameTime);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        private static void Resume(Coroutine c)
        {
            if (!c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext())
            {
                coroutines.Remove(c);
                return;
            }
            c.afterFrame = frame;
            c.resumeAt = time + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
        }

        /// <summary>OnTriggerEnter and OnTriggerExit, on both objects, when two spheres start or stop overlapping.</summary>
        private static void Triggers()
        {
            var colliders = Object.FindObjectsOfType<SphereCollider>();
            var now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    SphereCollider a = colliders[i], b = colliders[j];
                    // Overlap here is sphere distance alone, with no isTrigger check, whereas
                    // Unity sends trigger messages only when at least one of the two colliders is
                    // marked as a trigger.
                    if ((a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>())
                        && Vector3.Distance(a.transform.position, b.transform.position) <= a.radius + b.radius)
                        now.Add((a, b));
                }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
                SendTrigger("OnTriggerEnter", a, b);
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToList())
                SendTrigger("OnTriggerExit", a, b);
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void SendTrigger(string message, SphereCollider a, SphereCollider b)
        {
            foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                Call(m, message, b);
            foreach (var m in b.gameObject.components.OfType<MonoBehaviour>().ToList())
                Call(m, message, a);
        }

        /// <summary>
        /// Deactivation here only clears the OnEnable flag and sends no OnDisable, unlike Unity,
        /// which calls OnDisable on each enabled script whose object becomes inactive.
        /// </summary>
        internal static void Activated(GameObject go, bool active)
        {
            foreach (var g in go.Walk().ToList())
                foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
                    if (!active || !g.activeInHierarchy)
                        m.enabledCalled = false;
                    else
                        Awaken(m);
        }

        internal static void Awaken(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake");
            }
            if (!m.enabledCalled && m.enabled && m.gameObject.activeInHierarchy)
            {
                m.enabledCalled = true;
                Call(m, "OnEnable");
            }
        }

        internal static void Destroyed(Component c)
        {
            c.destroyed = true;
            // OnDestroy runs at once here, whereas Unity delays the actual destruction, and so
            // OnDestroy, until after the current Update loop.
            if (c is MonoBehaviour m && m.awoken)
                Call(m, "OnDestroy");
        }

        /// <summary>Calls a message method by name, public or not, declared on the component's class or a base.</summary>
        internal static void Call(MonoBehaviour m, string name, params object[] args)
        {
            var type = m.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= args.Length);
                methods[(type, name)] = method;
            }
            try { method?.Invoke(m, args.Take(method.GetParameters().Length).ToArray()); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }
    }
}
