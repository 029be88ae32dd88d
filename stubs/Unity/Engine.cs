// Stand-in for the Unity engine (not Unity's code): the player loop that the host ticks, messages by reflection,
// coroutines and deferred destruction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Host-facing: ticks frames and holds the live objects.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static float fixedClock;
        internal static bool building;
        public static int frame { get; private set; }

        /// <summary>Host: marks an object built in a scene as a prefab asset, which the loop leaves alone.</summary>
        public static GameObject MakePrefab(GameObject g) { g.isAsset = true; return g; }

        /// <summary>Host: runs one frame of the given length in seconds.</summary>
        public static void Tick(float dt)
        {
            frame++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            RunStarts();
            fixedClock += frameDelta;
            // Every fixed step that is owed runs, however long the frame was; Unity caps this
            // catch-up by Time.maximumDeltaTime.
            while (fixedClock >= Time.fixedDeltaTime)
            {
                fixedClock -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;
            Broadcast("Update");
            foreach (Coroutine c in routines.ToList())
                if (routines.Contains(c) && c.lastFrame != frame && Ready(c)) Step(c);
            Broadcast("LateUpdate");
            Input.EndFrame();
            for (int i = 0; i < doomed.Count; i++)
                if (doomed[i].at <= Time.time) { var o = doomed[i].obj; doomed.RemoveAt(i--); DestroyNow(o); }
            objects.RemoveAll(g => g.destroyed);
            if (SceneManager.pending != null) SceneManager.LoadPending();
        }

        internal static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return messages[(type, name)] = m;
        }

        internal static void Send(Component c, string name, object arg = null)
        {
            MethodInfo m = Message(c.GetType(), name);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static IEnumerable<Behaviour> Live() =>
            objects.ToList().Where(g => g.InScene).SelectMany(g => g.components.ToList()).OfType<Behaviour>();

        static void Broadcast(string name)
        {
            foreach (Behaviour b in Live())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Send(b, name);
        }

        static void RunStarts()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (Behaviour b in Live())
                    if (b.awoken && !b.started && !b.destroyed && b.isActiveAndEnabled)
                    {
                        b.started = again = true;
                        Send(b, "Start");
                    }
            }
        }

        internal static void Wake(GameObject g)
        {
            if (building || !g.InScene || !g.activeInHierarchy) return;
            foreach (Behaviour b in g.components.ToList().OfType<Behaviour>()) Wake(b);
            foreach (Transform child in g.transform) Wake(child.gameObject);
        }

        internal static void Wake(Behaviour b)
        {
            if (building || !b.gameObject.InScene || b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.destroyed) Send(b, "OnEnable");
        }

        internal static List<Behaviour> ActiveBehaviours(GameObject g)
        {
            var list = new List<Behaviour>();
            if (!g.activeInHierarchy || !g.InScene) return list;
            list.AddRange(g.components.OfType<Behaviour>().Where(b => b.awoken && b.enabled));
            foreach (Transform child in g.transform) list.AddRange(ActiveBehaviours(child.gameObject));
            return list;
        }

        internal static void Sleep(List<Behaviour> behaviours)
        {
            foreach (Behaviour b in behaviours)
            {
                routines.RemoveAll(c => c.owner == b);
                Send(b, "OnDisable");
            }
        }

        /// <summary>
        /// A yielded Coroutine, like null, resumes on the next frame here; in Unity the caller
        /// waits until that coroutine has finished.
        /// </summary>
        static bool Ready(Coroutine c) => c.routine.Current switch
        {
            WaitForSeconds _ => Time.time >= c.resumeAt,
            CustomYieldInstruction y => !y.keepWaiting,
            _ => true
        };

        internal static void Step(Coroutine c)
        {
            c.lastFrame = frame;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { routines.Remove(c); return; }
            if (c.routine.Current is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed || doomed.Any(d => ReferenceEquals(d.obj, obj) && d.at <= Time.time + t)) return;
            doomed.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                Sleep(ActiveBehaviours(g));
                foreach (Transform child in g.transform) DestroyNow(child.gameObject);
                foreach (Behaviour b in g.components.OfType<Behaviour>().Where(b => b.awoken)) Send(b, "OnDestroy");
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.awoken)
                {
                    if (b.enabled && b.gameObject.activeInHierarchy) Sleep(new List<Behaviour> { b });
                    Send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>Destroys every object, as a scene load does.</summary>
        internal static void Clear()
        {
            foreach (GameObject g in objects.ToList()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            Physics.Clear();
            fixedClock = 0;
        }
    }
}
