// The engine stand-in's core (Unity's player loop), with the host API: the scene table, Boot, Frame, Run
// and the frame scheduler that the game's task continuations run on. Also the script lifecycle, coroutines,
// scene loading, end-of-frame destruction and the placeholders that stand for unwritten scene and prefab
// content.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        // Placeholder elements made for a null array or list field (the code indexes such fields up to 16).
        public const int PlaceholderCount = 20;
        // Placeholders made for fields get their own fields filled down to this depth.
        public const int PlaceholderDepth = 3;

        public static List<string> BuildOrder = new List<string>();
        public static bool QuitRequested;
        public static TaskScheduler Scheduler { get { return scheduler; } }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool building;
        internal static string sceneName = "";
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly FrameScheduler scheduler = new FrameScheduler();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void AddScene(string name, Action build) { scenes[name] = build; }

        // The prefab table: a prefab placeholder of that name gets what build puts on it (its scripts).
        public static void AddPrefab(string name, Action<GameObject> build) { prefabs[name] = build; }
        internal static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();

        public static void Boot(string firstScene) { Run(() => LoadNow(firstScene, false)); }

        // Host code (commands) runs as a task on the frame scheduler, like game code.
        public static void Run(Action action)
        {
            new Task(() => Guard(action, "host")).RunSynchronously(scheduler);
        }

        public static void Frame() { Run(FrameBody); }

        // For the host: a message to every active script, as Unity sends OnApplicationPause/Focus.
        public static void Broadcast(string name, object arg)
        {
            foreach (MonoBehaviour m in Scripts()) if (Live(m)) Call(m, name, arg);
        }

        static void FrameBody()
        {
            Time.Advance();
            MonoBehaviour[] scripts = Scripts();
            foreach (MonoBehaviour m in scripts.Where(m => Live(m) && !m.started))
            {
                m.started = true;
                Call(m, "Start");
            }
            foreach (MonoBehaviour m in scripts) if (Live(m)) Call(m, "FixedUpdate");
            StepCoroutines(c => c.wait is WaitForFixedUpdate && c.frame < Time.frameCount);
            if (Input.GetMouseButtonDown(0)) MouseDown();
            foreach (MonoBehaviour m in scripts) if (Live(m) && m.started) Call(m, "Update");
            scheduler.Drain();
            StepCoroutines(Ready);
            foreach (MonoBehaviour m in scripts) if (Live(m) && m.started) Call(m, "LateUpdate");
            StepCoroutines(c => c.wait is WaitForEndOfFrame);
            EndOfFrame();
            Input.EndFrame();
        }

        // The scripts of the scene's active objects in hierarchy order.
        static MonoBehaviour[] Scripts()
        {
            IEnumerable<MonoBehaviour> Of(GameObject go) => !go.activeSelf ? Enumerable.Empty<MonoBehaviour>()
                : go.components.OfType<MonoBehaviour>().Concat(go.transform.children.SelectMany(t => Of(t.gameObject)));
            return roots.SelectMany(Of).ToArray();
        }

        static bool Live(MonoBehaviour m) { return !m.destroyed && m.enabled && m.gameObject.activeInHierarchy; }

        static void EndOfFrame()
        {
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToArray())
            {
                destroyQueue.Remove(d);
                if (d.obj is GameObject go) DestroyNow(go);
                else if (d.obj is Component c && !c.destroyed) DestroyComponent(c);
            }
            foreach (AsyncOperation op in loads.ToArray())
            {
                if (op.async && op.progress < 0.9f) { op.progress = 0.9f; continue; }
                loads.Remove(op);
                LoadNow(op.scene, op.additive);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        // Loads at the end of the frame; an async load reports 0.9 for a frame first.
        internal static AsyncOperation QueueLoad(string name, bool additive, bool async)
        {
            var op = new AsyncOperation { scene = name, additive = additive, async = async };
            loads.Add(op);
            return op;
        }

        internal static int SceneIndex(string name) { return BuildOrder.IndexOf(name); }

        static void LoadNow(string name, bool additive)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (!additive)
            {
                foreach (GameObject go in roots.Where(r => !r.keepOnLoad).ToArray()) DestroyNow(go);
                sceneName = name;
            }
            var kept = roots.ToList();
            building = true;
            Guard(build, "scene " + name);
            building = false;
            foreach (Component c in roots.Except(kept).SelectMany(r => r.GetComponentsInChildren<Component>(true)).ToArray())
                if (c.gameObject.sceneObject) FillFields(c);
            foreach (GameObject go in roots.ToArray()) Activate(go);
        }

        // Awake/OnEnable for the scripts of an object that became active (and its children).
        internal static void Activate(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToArray())
                if (!m.awoken) Awaken(m);
                else Refresh(m);
            foreach (Transform t in go.transform.children.ToArray()) Activate(t.gameObject);
        }

        internal static void Awaken(MonoBehaviour m)
        {
            m.awoken = true;
            Call(m, "Awake");
            Refresh(m);
        }

        // OnDisable for the scripts of an object that became inactive (and its children).
        internal static void Refresh(GameObject go)
        {
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToArray()) Refresh(m);
            foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject);
        }

        // Sends OnEnable/OnDisable when the script's enabled-and-active state changed; an object that
        // goes inactive stops its scripts' coroutines.
        internal static void Refresh(MonoBehaviour m)
        {
            bool active = !m.destroyed && m.gameObject.activeInHierarchy;
            bool on = m.awoken && active && m.enabled;
            if (!active) m.StopAllCoroutines();
            if (on == m.onEnabled) return;
            m.onEnabled = on;
            Call(m, on ? "OnEnable" : "OnDisable");
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            Transform p = go.transform.parent;
            if (p != null) p.children.Remove(go.transform);
            roots.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour m)
            {
                Refresh(m);
                if (m.awoken) Call(m, "OnDestroy");
            }
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        // A method of the script's class (any visibility) with no parameter or one.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo mi)) return mi;
            for (Type t = type; mi == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = mi;
        }

        // Calls the method when the script has it (a coroutine method is started); errors are printed.
        internal static bool Call(MonoBehaviour m, string name, object arg = null)
        {
            MethodInfo mi = FindMethod(m.GetType(), name);
            if (mi == null) return false;
            Type to = mi.GetParameters().FirstOrDefault()?.ParameterType;
            if (to == typeof(string) && arg != null) arg = arg.ToString();
            else if (to != null && to.IsPrimitive && arg is IConvertible) arg = Convert.ChangeType(arg, to);
            else if (arg is GameObject go && to != null && typeof(Component).IsAssignableFrom(to)) arg = go.GetComponent(to);
            Guard(() =>
            {
                if (mi.Invoke(m, to == null ? null : new[] { arg }) is IEnumerator routine) StartCoroutine(m, routine, null);
            }, m.GetType().Name + "." + name);
            return true;
        }

        static void Guard(Action action, string where)
        {
            try { action(); }
            catch (Exception e) { LogException(e, where); }
        }

        // One line, as Unity's console shows an exception.
        internal static void LogException(Exception e, string where)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null) e = e.InnerException;
            var frame = new System.Diagnostics.StackTrace(e).GetFrame(0)?.GetMethod();
            string at = frame == null ? "" : " (at " + frame.DeclaringType?.Name + "." + frame.Name + ")";
            Console.WriteLine("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message + at);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine to its next yield (into nested routines, back out of finished ones).
        static void Step(Coroutine c)
        {
            c.frame = Time.frameCount;
            while (!c.done)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex)
                {
                    LogException(ex, c.owner.GetType().Name + " coroutine");
                    c.done = true;
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                if (y is WaitForSecondsRealtime r) c.until = Time.realtimeSinceStartup + r.seconds;
                return;
            }
        }

        // Whether a coroutine waiting in the update phase may go on.
        static bool Ready(Coroutine c)
        {
            object y = c.wait;
            if (y is WaitForFixedUpdate || y is WaitForEndOfFrame || c.frame >= Time.frameCount) return false;
            if (y is WaitForSeconds) return Time.time >= c.until;
            if (y is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= c.until;
            if (y is Coroutine other) return other.done;
            PropertyInfo isDone = y?.GetType().GetProperty("isDone");   // AsyncOperation, WWW
            return isDone == null || (bool)isDone.GetValue(y);
        }

        static void StepCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)) c.done = true;
                if (!c.done && ready(c)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // The first object of that name in the scene (an active one, or else an inactive one too).
        internal static GameObject FindObject(string name, bool activeOnly)
        {
            GameObject Search(Transform t, bool active) => active && !t.gameObject.activeSelf ? null
                : t.name == name ? t.gameObject : t.children.Select(c => Search(c, active)).FirstOrDefault(g => g != null);
            return roots.ToArray().Select(r => Search(r.transform, true)).FirstOrDefault(g => g != null)
                ?? (activeOnly ? null : roots.ToArray().Select(r => Search(r.transform, false)).FirstOrDefault(g => g != null));
        }

        // For the host: an object by name or by path "A/B" (no placeholders made); "A/B#2" is the third
        // child of A named B (copies share a name).
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            GameObject go = FindObject(parts[0], false);
            for (int i = 1; go != null && i < parts.Length; i++)
            {
                string[] n = parts[i].Split('#');
                go = go.transform.children.Where(c => c.name == n[0]).ElementAtOrDefault(n.Length > 1 ? int.Parse(n[1]) : 0)?.gameObject;
            }
            return go;
        }

        // OnMouseDown to the scripts of the first collider under the pointer.
        static void MouseDown()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(p.x, p.y), Vector2.zero);
            if (hits.Length == 0) return;
            foreach (MonoBehaviour m in hits[0].collider.gameObject.components.OfType<MonoBehaviour>().ToArray())
                Call(m, "OnMouseDown");
        }

        // Fields Unity would serialize: public or [SerializeField], instance, not readonly; for copies also
        // the stand-ins' auto-property fields and all fields of built-in (UnityEngine) components.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type, bool forCopy)
        {
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))
                        || forCopy && (f.Name.StartsWith("<") || t.Namespace == "UnityEngine")))
                        yield return f;
        }

        // Fields a scene object leaves empty (None in the scene): no placeholder goes there.
        static readonly HashSet<(Component, string)> emptyFields = new HashSet<(Component, string)>();
        public static void LeaveEmpty(Component c, string field) { emptyFields.Add((c, field)); }

        // Puts a placeholder into each null serialized field of an object type, and into the null
        // elements of such arrays and lists (PlaceholderCount of them when the field is null).
        internal static void FillFields(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType(), false))
            {
                if (emptyFields.Contains((c, f.Name))) continue;
                Type ft = f.FieldType;
                object v = f.GetValue(c);
                Type elem = ft.IsArray ? ft.GetElementType()
                    : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                if (elem != null && typeof(Object).IsAssignableFrom(elem))
                {
                    var l = (IList)v;
                    if (l == null)
                    {
                        l = ft.IsArray ? Array.CreateInstance(elem, PlaceholderCount) : (IList)Activator.CreateInstance(ft);
                        while (l.Count < PlaceholderCount) l.Add(null);
                    }
                    for (int i = 0; i < l.Count; i++)
                        if (l[i] == null) l[i] = Placeholder(elem, f.Name + i, c.gameObject);
                    f.SetValue(c, l);
                }
                else if (typeof(Object).IsAssignableFrom(ft) && v == null)
                    f.SetValue(c, Placeholder(ft, f.Name, c.gameObject));
            }
        }

        // A child placeholder object (with the component) for object types, a blank asset for others.
        // A field of a game script type (not the engine's or NGUI's widgets) that an object of the scene table
        // carries refers to that one (a second copy would run too and take over the script's static instance).
        static Object Placeholder(Type type, string name, GameObject owner)
        {
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return NewAsset(type, name);
            if (type.IsAbstract) return null;
            bool script = type.Namespace == null && !type.Name.StartsWith("UI") && !type.Name.StartsWith("Tween");
            Component own = !script ? null : roots.SelectMany(r => r.GetComponentsInChildren<Component>())
                .FirstOrDefault(c => type.IsInstanceOfType(c) && c.gameObject.sceneObject && !c.gameObject.placeholder);
            if (own != null) return own;
            var go = new GameObject(name) { placeholder = true, depth = owner.depth + 1 };
            go.transform.SetParent(owner.transform, false);
            return type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
        }

        // A blank asset (Sprite, AudioClip, UIFont ...) with that name.
        internal static Object NewAsset(Type type, string name)
        {
            if (type.IsAbstract) return null;
            Object o = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? (Object)Activator.CreateInstance(type, true)
                : (Object)RuntimeHelpers.GetUninitializedObject(type);
            o.name = name;
            return o;
        }

        // Queues the tasks (continuations) the game schedules; the frame loop runs them.
        sealed class FrameScheduler : TaskScheduler
        {
            readonly Queue<Task> queue = new Queue<Task>();

            protected override void QueueTask(Task task) { lock (queue) queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool queued) { return !queued && TryExecuteTask(task); }
            protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }

            Task Next() { lock (queue) return queue.Count > 0 ? queue.Dequeue() : null; }

            public void Drain()
            {
                for (Task t; (t = Next()) != null; )
                {
                    TryExecuteTask(t);
                    if (t.IsFaulted) LogException(t.Exception, "task");
                }
            }
        }
    }
}
