// Stand-in for the Unity engine: the host's side of it. The frame loop runs the scripts the way Unity
// does, with coroutines, timed destroys, Instantiate, trigger messages and scene loads. It draws
// nothing: one fixed step of game time a frame.
using System.Collections;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        public const float Step = 0.02f;
        const float Epsilon = 0.0001f;
        /// <summary>The keys the player holds down; the host sets them between frames.</summary>
        public static readonly HashSet<KeyCode> Keys = new();
        /// <summary>Builds scene N; SceneManager.LoadScene calls it.</summary>
        public static Action<int> BuildScene;

        internal static readonly List<GameObject> objects = new();
        static readonly Dictionary<Object, float> dueToDestroy = new();
        static readonly List<Routine> routines = new();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new();
        static HashSet<KeyCode> heldLastFrame = new();
        static HashSet<(Collider, Collider)> touching = new();
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float due;
        }

        internal static IEnumerable<GameObject> Scene() => objects.Where(g => !g.prefab && g.activeInHierarchy);

        static List<MonoBehaviour> Behaviours() => Scene().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();

        /// <summary>
        /// Unlike Unity, Awake and Start run only at the next frame after a component appears, not
        /// inside AddComponent or Instantiate. Each frame also runs exactly one FixedUpdate with a
        /// fixed 0.02 s step.
        /// </summary>
        public static void Frame()
        {
            Time.time = ++frame * Step;
            Input.down = new HashSet<KeyCode>(Keys.Except(heldLastFrame));
            heldLastFrame = new HashSet<KeyCode>(Keys);

            foreach (var b in Behaviours().Where(b => !b.awoken)) { b.awoken = true; Send(b, "Awake"); }
            foreach (var b in Behaviours().Where(b => b.awoken && !b.started)) { b.started = true; Send(b, "Start"); }
            foreach (var b in Behaviours().Where(b => b.started)) Send(b, "FixedUpdate");
            Triggers();
            foreach (var b in Behaviours().Where(b => b.started)) Send(b, "Update");

            routines.RemoveAll(r => r.owner.destroyed || !r.owner.gameObject.activeInHierarchy);
            foreach (var r in routines.ToList())
                if (routines.Contains(r) && r.due <= Time.time + Epsilon)
                    Run(r);

            foreach (var (obj, due) in dueToDestroy.ToList())
                if (due <= Time.time + Epsilon) { dueToDestroy.Remove(obj); Kill(obj); }
        }

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) return;
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { method?.Invoke(b, method.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Throw(e.InnerException); }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) => Run(new Routine { owner = owner, body = body });

        static void Run(Routine r)
        {
            routines.Remove(r);
            if (!r.body.MoveNext()) return;
            // A yield of anything except WaitForSeconds, a nested coroutine included, waits one
            // frame; Unity would wait for the nested coroutine to finish.
            r.due = Time.time + ((r.body.Current as WaitForSeconds)?.seconds ?? 0);
            routines.Add(r);
        }

        internal static void StopCoroutines(MonoBehaviour owner) => routines.RemoveAll(r => r.owner == owner);

        /// <summary>Of several timed destroys of one object, the first due wins.</summary>
        internal static void Destroy(Object obj, float t) =>
            dueToDestroy[obj] = Math.Min(dueToDestroy.GetValueOrDefault(obj, float.MaxValue), Time.time + t);

        static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var child in objects.Where(o => o.transform.parent == g.transform).ToList()) Kill(child);
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
            else if (obj is Component c) c.gameObject.components.Remove(c);
            obj.destroyed = true;
        }

        static bool Under(GameObject g, GameObject root)
        {
            for (var t = g.transform; t != null; t = t.parent)
                if (t.gameObject == root) return true;
            return false;
        }

        /// <summary>Takes a host-made object and its children out of the scene, to be instantiated.</summary>
        public static GameObject Prefab(GameObject g)
        {
            foreach (var o in objects.Where(o => Under(o, g))) o.prefab = true;
            return g;
        }

        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            foreach (var g in objects.Where(o => Under(o, original)).ToList())
            {
                var copy = (GameObject)g.Copy();
                map[g] = copy;
                copy.prefab = copy.kept = false;
                copy.components = g.components.Select(c => (Component)(map[c] = c.Copy())).ToList();
                objects.Add(copy);
            }
            // Fields that point into the original point to the matching part of the clone.
            foreach (var copy in map.Values)
                for (var type = copy.GetType(); type != null; type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = f.GetValue(copy);
                        if (value is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(copy, mapped);
                        else if (value is IDictionary) f.SetValue(copy, Activator.CreateInstance(value.GetType(), value));
                    }
            // Unlike Unity, the clone keeps the original's name with no "(Clone)" suffix, and its
            // root is always made active.
            var root = (GameObject)map[original];
            root.active = true;
            root.transform.position = position;
            root.transform.rotation = rotation;
            return root;
        }

        /// <summary>Each fixed step: Enter on the first step of an overlap, Stay on each, Exit when they part.</summary>
        static void Triggers()
        {
            // Overlap compares the distance between transform positions with the sum of sphere
            // radii; Unity would also apply the collider's center and the object's scale.
            var colliders = Scene().SelectMany(g => g.components).OfType<Collider>()
                .Select(c => (c, body: c.GetComponent<Rigidbody>() != null)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if ((a.c.isTrigger || b.c.isTrigger) && (a.body || b.body)
                        && Vector3.Distance(a.c.transform.position, b.c.transform.position) < a.c.Reach + b.c.Reach)
                        now.Add((a.c, b.c));
                }
            foreach (var pair in now)
            {
                if (!touching.Contains(pair)) Message(pair, "OnTriggerEnter");
                Message(pair, "OnTriggerStay");
            }
            // No Exit for a destroyed or deactivated object, as in Unity.
            foreach (var pair in touching.Except(now))
                if (pair.Item1 && pair.Item2 && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
                    Message(pair, "OnTriggerExit");
            touching = now;
        }

        static void Message((Collider a, Collider b) pair, string message)
        {
            foreach (var m in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, message, pair.b);
            foreach (var m in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, message, pair.a);
        }

        /// <summary>Destroys every object but those kept by DontDestroyOnLoad, then builds the scene again.</summary>
        internal static void Load(int index)
        {
            // Unity finishes LoadScene in the next frame, but here the old objects are destroyed
            // and the scene rebuilt at once, inside the call.
            foreach (var g in objects.Where(g => !g.kept).ToList()) Kill(g);
            BuildScene(index);
        }

        /// <summary>Starts over as a new process would: no objects, no coroutines, the same random seed.</summary>
        public static void Clear()
        {
            foreach (var g in objects.ToList()) Kill(g);
            routines.Clear();
            dueToDestroy.Clear();
            Random.Seed();
        }
    }
}
