// Part of the headless Unity engine stand-in for this project: the frame loop, object registry, lifecycle, coroutines and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Drives the headless engine: frames, scene building, prefabs and messages to every script.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Component> pending = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static int building;

        static Engine()
        {
            FrameTime = 0.05f;
        }

        /// <summary>Seconds of game time per frame.</summary>
        public static float FrameTime { get; set; }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>The root objects of the scene (DontDestroyOnLoad ones included, assets not).</summary>
        public static IEnumerable<GameObject> Roots
        {
            get
            {
                return objects.FindAll(go => !go.destroyed && go.transform.parentT is null && !go.assetRoot);
            }
        }

        /// <summary>One frame: Start, Update, coroutines, LateUpdate, physics, then the deferred destroys.</summary>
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
                    if (routine != null && c is MonoBehaviour)
                    {
                        StartCoroutine((MonoBehaviour)c, routine);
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
            Physics.Step(Time.deltaTime);
            FlushDestroys();
        }

        /// <summary>Steps frames until that much game time has passed.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>For tests: destroys everything, forgets prefabs, scenes and input, resets time and reloads PlayerPrefs.</summary>
        public static void Reset()
        {
            building = 0;
            pending.Clear();
            for (int pass = 0; pass < 5 && objects.Count > 0; pass++)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && go.transform.parentT is null)
                    {
                        DestroyTree(go);
                    }
                }
                objects.RemoveAll(go => go.destroyed);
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

        /// <summary>Runs build like a scene file: Awake/OnEnable of what it makes come after it returns.</summary>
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
                    while (pending.Count > 0)
                    {
                        Component[] list = pending.ToArray();
                        pending.Clear();
                        foreach (Component c in list)
                        {
                            Activate(c);
                        }
                    }
                }
            }
        }

        /// <summary>Makes prefab an asset (no scene, no messages, kept across loads), found by its name.</summary>
        public static void RegisterPrefab(GameObject prefab)
        {
            prefab.transform.Link(null);
            MarkAsset(prefab);
            prefabs[prefab.name] = prefab;
        }

        public static GameObject GetPrefab(string name)
        {
            GameObject prefab;
            return name != null && prefabs.TryGetValue(name, out prefab) && !prefab.destroyed ? prefab : null;
        }

        /// <summary>Marks root's hierarchy as an asset: outside every scene, gets no messages.</summary>
        internal static void MarkAsset(GameObject root)
        {
            root.assetRoot = true;
            foreach (Transform t in Subtree(root.transform, true))
            {
                foreach (Component c in t.go.components)
                {
                    if (c is MonoBehaviour)
                    {
                        StopCoroutines((MonoBehaviour)c, null);
                    }
                }
            }
        }

        /// <summary>A scene object by slash path from a root ("UI/Shop/Buy"), inactive ones included.</summary>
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

        /// <summary>Sends a message to every component of every active scene object (as PUN's SendMonoMessage).</summary>
        public static void Broadcast(string methodName, params object[] args)
        {
            foreach (GameObject go in ActiveSceneObjects())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && go.activeInHierarchy)
                    {
                        Messages.Send(c, methodName, args ?? new object[0]);
                    }
                }
            }
        }

        /// <summary>Live, active objects that are in a scene (not assets).</summary>
        internal static List<GameObject> ActiveSceneObjects()
        {
            return objects.FindAll(go => !go.destroyed && go.activeInHierarchy && !go.IsAsset);
        }

        /// <summary>t and its descendants, pre-order; without includeInactive only the active-self chain.</summary>
        internal static List<Transform> Subtree(Transform t, bool includeInactive)
        {
            var list = new List<Transform>();
            if (includeInactive || t.go.activeInHierarchy)
            {
                AddSubtree(t, list, includeInactive);
            }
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

        private static bool Runs(Component c)
        {
            return !c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabledValue);
        }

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

        // ---- lifecycle ----

        /// <summary>Awake (once) and OnEnable for a component whose object is active; queued while building.</summary>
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
            var b = c as Behaviour;
            if (b is object && b.enabledValue && !c.enableCalled && !c.destroyed && c.go.activeInHierarchy)
            {
                c.enableCalled = true;
                Messages.Send(c, "OnEnable");
            }
        }

        private static void Deactivate(Component c)
        {
            if (c.enableCalled)
            {
                c.enableCalled = false;
                Messages.Send(c, "OnDisable");
            }
            if (c is MonoBehaviour)
            {
                StopCoroutines((MonoBehaviour)c, null);
            }
        }

        /// <summary>go's activeInHierarchy just changed: messages for it and its active-self descendants.</summary>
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
            if (b.enabledValue && !b.enableCalled)
            {
                b.enableCalled = true;
                Messages.Send(b, "OnEnable");
            }
            else if (!b.enabledValue && b.enableCalled)
            {
                b.enableCalled = false;
                Messages.Send(b, "OnDisable");
            }
        }

        // ---- destruction ----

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

        /// <summary>Carries out the queued Destroy calls (including those made meanwhile by OnDestroy).</summary>
        internal static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in list)
                {
                    DestroyNow(o);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject)
            {
                DestroyTree((GameObject)obj);
                objects.RemoveAll(go => go.destroyed);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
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

        /// <summary>OnDisable/OnDestroy for the whole subtree, then marks it destroyed and detaches it.</summary>
        private static void DestroyTree(GameObject root)
        {
            List<Transform> all = Subtree(root.transform, true);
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
            if (c.enableCalled)
            {
                c.enableCalled = false;
                Messages.Send(c, "OnDisable");
            }
            if (c is MonoBehaviour)
            {
                StopCoroutines((MonoBehaviour)c, null);
            }
            if (c.awoken && !c.go.IsAsset)
            {
                Messages.Send(c, "OnDestroy");
            }
        }

        /// <summary>For a scene load: destroys every scene object that is neither DontDestroyOnLoad nor an asset.</summary>
        internal static void UnloadScene()
        {
            FlushDestroys();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentT is null && !go.persistent && !go.assetRoot)
                {
                    DestroyTree(go);
                }
            }
            objects.RemoveAll(go => go.destroyed);
        }

        // ---- coroutines ----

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
            var co = new Coroutine();
            co.owner = owner;
            co.routine = routine;
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Stops owner's coroutines (only the one running routine, when given).</summary>
        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner) && (routine == null || ReferenceEquals(co.routine, routine)))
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

        /// <summary>Runs the coroutine up to its next yield that waits.</summary>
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

    /// <summary>Calls methods by name as Unity's messages do: any visibility, inherited, most derived first.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
        private static readonly object[] none = new object[0];

        private static MethodInfo[] Find(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!cache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo[]>();
                cache[type] = byName;
            }
            MethodInfo[] found;
            if (!byName.TryGetValue(name, out found))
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
                found = list.ToArray();
                byName[name] = found;
            }
            return found;
        }

        /// <summary>Calls target's method of that name with args; returns its result (null if none ran).</summary>
        internal static object Send(Object target, string name, params object[] args)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            if (methods.Length == 0)
            {
                return null;
            }
            args = args ?? none;
            MethodInfo method;
            object[] callArgs = Pick(methods, args, out method);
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

        /// <summary>Logs an exception thrown by a script and carries on, as Unity does.</summary>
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
