// Part of the headless Unity engine stand-in for this project: the frame loop, object registry, lifecycle, coroutines and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Component> pending = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static int building;

        /// <summary>
        /// Each Step advances game time by this fixed 0.05 s, whereas in Unity the frame time
        /// follows how long each frame really takes.
        /// </summary>
        public static float FrameTime { get; } = 0.05f;

        public static bool QuitRequested { get; set; }

        // DontDestroyOnLoad ones included, assets not.
        public static IEnumerable<GameObject> Roots => objects.FindAll(go => !go.destroyed && go.transform.parentT is null && !go.assetRoot);

        public static void Step()
        {
            Time.Advance(FrameTime);
            var comps = new List<Component>();
            foreach (GameObject go in ActiveSceneObjects())
            {
                comps.AddRange(go.components);
            }
            foreach (Component c in comps)
            {
                if (!c.started && c.awoken && Runs(c))
                {
                    c.started = true;
                    var routine = Messages.Send(c, "Start") as IEnumerator;
                    if (routine != null && c is MonoBehaviour mb)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }
            Send(comps, "Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                Resume(co);
            }
            coroutines.RemoveAll(co => co.done);
            Send(comps, "LateUpdate");
            // Physics steps once per frame here, after LateUpdate, using that frame's delta. Unity
            // instead runs its fixed-timestep physics before Update, zero or more times per frame.
            Physics.Step(Time.deltaTime);
            FlushDestroys();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        // For tests: everything back to a fresh start.
        public static void Reset()
        {
            building = 0;
            for (int pass = 0; pass < 5 && objects.Count > 0; pass++)
            {
                DestroyRoots(go => true);
            }
            objects.Clear();
            prefabs.Clear();
            destroyQueue.Clear();
            pending.Clear();
            coroutines.Clear();
            QuitRequested = false;
            SceneManager.ResetScenes();
            Input.ResetState();
            Time.ResetTime();
            Physics.ResetState();
            PlayerPrefs.Reload();
        }

        // Runs build like a scene file: Awake/OnEnable of what it makes come after it returns.
        public static void Build(Action build)
        {
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
                if (building == 0)
                {
                    Drain(pending, Activate);
                }
            }
        }

        // Kept across loads, found by its name.
        public static void RegisterPrefab(GameObject prefab)
        {
            prefab.transform.Link(null);
            MarkAsset(prefab);
            prefabs[prefab.name] = prefab;
        }

        public static GameObject GetPrefab(string name)
        {
            return name != null && prefabs.TryGetValue(name, out GameObject prefab) && !prefab.destroyed ? prefab : null;
        }

        internal static void MarkAsset(GameObject root)
        {
            root.assetRoot = true;
            foreach (Transform t in Subtree(root.transform))
            {
                foreach (Component c in t.go.components)
                {
                    StopCoroutines(c);
                }
            }
        }

        // By slash path from a root ("UI/Shop/Buy"), inactive ones included.
        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject root in Roots)
            {
                Transform found = Match(root.transform, parts, 0);
                if (found is object)
                {
                    return found.go;
                }
            }
            return null;
        }

        private static Transform Match(Transform t, string[] parts, int i)
        {
            if (t.name != parts[i])
            {
                return null;
            }
            if (i == parts.Length - 1)
            {
                return t;
            }
            foreach (Transform child in t.children)
            {
                Transform found = Match(child, parts, i + 1);
                if (found is object)
                {
                    return found;
                }
            }
            return null;
        }

        // As PUN's SendMonoMessage.
        public static void Broadcast(string methodName, params object[] args)
        {
            foreach (GameObject go in ActiveSceneObjects())
            {
                go.Send(methodName, args);
            }
        }

        internal static List<GameObject> ActiveSceneObjects() => objects.FindAll(go => !go.destroyed && go.activeInHierarchy && !go.IsAsset);

        // Pre-order, inactive ones included.
        internal static List<Transform> Subtree(Transform t)
        {
            var list = new List<Transform>();
            AddSubtree(t, list, true);
            return list;
        }

        private static void AddSubtree(Transform t, List<Transform> list, bool includeInactive)
        {
            list.Add(t);
            foreach (Transform c in t.children)
            {
                if (includeInactive || c.go.activeSelfValue)
                {
                    AddSubtree(c, list, includeInactive);
                }
            }
        }

        private static bool Runs(Component c) => !c.destroyed && c.go.activeInHierarchy && !(c is Behaviour b && !b.enabledValue);

        private static void Send(List<Component> comps, string message)
        {
            foreach (Component c in comps)
            {
                if (c.started && Runs(c))
                {
                    Messages.Send(c, message);
                }
            }
        }

        // Awake (once) and OnEnable; queued while building.
        internal static void Activate(Component c)
        {
            if (c.destroyed || c.go.destroyed || c.go.IsAsset || !c.go.activeInHierarchy)
            {
                return;
            }
            if (building > 0)
            {
                pending.Add(c);
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabledValue && !c.destroyed && c.go.activeInHierarchy)
            {
                Enable(c, true);
            }
        }

        private static void Deactivate(Component c)
        {
            Enable(c, false);
            StopCoroutines(c);
        }

        // OnEnable or OnDisable when that changes.
        private static void Enable(Component c, bool on)
        {
            if (c.enableCalled != on)
            {
                c.enableCalled = on;
                Messages.Send(c, on ? "OnEnable" : "OnDisable");
            }
        }

        // For go and its active-self descendants.
        internal static void ActiveChanged(GameObject go, bool active)
        {
            var changed = new List<Transform>();
            AddSubtree(go.transform, changed, false);
            foreach (Transform t in changed)
            {
                foreach (Component c in t.go.components.ToArray())
                {
                    if (active)
                    {
                        Activate(c);
                    }
                    else
                    {
                        Deactivate(c);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || !b.awoken || b.go.IsAsset || !b.go.activeInHierarchy)
            {
                return;
            }
            Enable(b, b.enabledValue);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj is null || obj.destroyed || obj.destroyQueued)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
                return;
            }
            obj.destroyQueued = true;
            destroyQueue.Add(obj);
        }

        // The queued destroys, and those queued meanwhile by OnDestroy.
        internal static void FlushDestroys() => Drain(destroyQueue, DestroyNow);

        private static void Drain<T>(List<T> queue, Action<T> run)
        {
            while (queue.Count > 0)
            {
                T[] list = queue.ToArray();
                queue.Clear();
                foreach (T item in list)
                {
                    run(item);
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject)
            {
                DestroyTree((GameObject)obj);
                objects.RemoveAll(go => go.destroyed);
            }
            else if (obj is Component)
            {
                var c = (Component)obj;
                Finish(c);
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // OnDisable/OnDestroy for the whole subtree, then marks it destroyed.
        private static void DestroyTree(GameObject root)
        {
            List<Transform> all = Subtree(root.transform);
            foreach (Transform t in all)
            {
                foreach (Component c in t.go.components.ToArray())
                {
                    Finish(c);
                }
            }
            foreach (Transform t in all)
            {
                t.go.destroyed = true;
                foreach (Component c in t.go.components)
                {
                    c.destroyed = true;
                }
            }
            root.transform.Link(null);
        }

        private static void Finish(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            Deactivate(c);
            if (c.awoken && !c.go.IsAsset)
            {
                Messages.Send(c, "OnDestroy");
            }
        }

        internal static void UnloadScene()
        {
            FlushDestroys();
            DestroyRoots(go => !go.persistent && !go.assetRoot);
        }

        private static void DestroyRoots(Predicate<GameObject> which)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentT is null && which(go))
                {
                    DestroyTree(go);
                }
            }
            objects.RemoveAll(go => go.destroyed);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null (in " + owner.GetType().FullName + ")");
                return null;
            }
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        private static void StopCoroutines(Component owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        private static void Resume(Coroutine co)
        {
            if (co.done)
            {
                return;
            }
            if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
            {
                co.done = true;
                return;
            }
            if (Time.frameCount < co.waitFrame || Time.timeD + 1e-6 < co.waitUntil || (co.waitFor is object && !co.waitFor.done))
            {
                return;
            }
            Advance(co);
        }

        // Runs the coroutine up to its next yield that waits.
        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Messages.Report(co.owner, "coroutine " + top.GetType().Name, e);
                    co.done = true;
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                co.waitFrame = Time.frameCount + 1;
                co.waitUntil = 0;
                co.waitFor = null;
                if (y is WaitForSeconds)
                {
                    co.waitUntil = Time.timeD + ((WaitForSeconds)y).seconds;
                }
                else if (y is IEnumerator)
                {
                    co.stack.Push((IEnumerator)y);
                    continue;
                }
                else if (y is Coroutine)
                {
                    if (((Coroutine)y).done)
                    {
                        continue;
                    }
                    co.waitFor = (Coroutine)y;
                    co.waitFrame = 0;
                }
                return;
            }
        }
    }

    // Calls methods by name as Unity's messages do: any visibility, inherited, most derived first.
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
        private static readonly object[] none = new object[0];

        private static MethodInfo[] Find(Type type, string name)
        {
            if (!cache.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                var seen = new HashSet<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && seen.Add(m.GetBaseDefinition()))
                        {
                            list.Add(m);
                        }
                    }
                }
                cache[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        // The method's result (null if none ran).
        internal static object Send(Object target, string name, params object[] args)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            if (methods.Length == 0)
            {
                return null;
            }
            args = args ?? none;
            object[] callArgs = Pick(methods, args, out MethodInfo method);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, callArgs);
            }
            catch (TargetInvocationException e)
            {
                Report(target, method.Name, e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Report(target, method.Name, e);
            }
            return null;
        }

        private static object[] Pick(MethodInfo[] methods, object[] args, out MethodInfo method)
        {
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == args.Length && Fits(ps, args))
                {
                    method = m;
                    return args;
                }
            }
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && args.Length != 1 && ps[0].ParameterType.IsAssignableFrom(typeof(object[])))
                {
                    method = m;
                    return new object[] { args };
                }
                if (ps.Length == 0)
                {
                    method = m;
                    return none;
                }
                if (ps.Length == 1 && args.Length == 0)
                {
                    method = m;
                    Type p = ps[0].ParameterType;
                    return new object[] { p.IsValueType ? Activator.CreateInstance(p) : null };
                }
            }
            method = null;
            return null;
        }

        private static bool Fits(ParameterInfo[] ps, object[] args)
        {
            for (int i = 0; i < ps.Length; i++)
            {
                Type p = ps[i].ParameterType;
                if (args[i] == null ? p.IsValueType && Nullable.GetUnderlyingType(p) == null : !p.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }

        // Logs a script's exception and carries on, as Unity does.
        internal static void Report(Object target, string method, Exception e)
        {
            string where = "";
            foreach (string line in (e.StackTrace ?? "").Split('\n'))
            {
                string l = line.Trim();
                if (l.Length > 0 && !l.StartsWith("at System.", StringComparison.Ordinal))
                {
                    where = " " + l;
                    break;
                }
            }
            Debug.LogError(e.GetType().Name + ": " + e.Message + " (in " + target.GetType().FullName + "." + method + ")" + where);
        }
    }
}
