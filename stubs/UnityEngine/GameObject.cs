// Part of the headless Unity engine stand-in for this project: GameObject, the node of the scene hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A named node with components; active state, tag and layer.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool persistent;
        internal bool assetRoot;
        private readonly Transform tr;
        private string tagValue = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            tr = (Transform)AddSilently(typeof(Transform));
            Engine.objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        /// <summary>A prefab/template (or under one): not in any scene, gets no messages.</summary>
        internal bool IsAsset
        {
            get
            {
                for (Transform t = tr; t is object; t = t.parentT)
                {
                    if (t.go.assetRoot)
                    {
                        return true;
                    }
                }
                return false;
            }
            set { assetRoot = value; }
        }

        /// <summary>Under a DontDestroyOnLoad root.</summary>
        internal bool IsPersistent
        {
            get
            {
                for (Transform t = tr; t is object; t = t.parentT)
                {
                    if (t.go.persistent)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public Transform transform
        {
            get { return tr; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagValue; }
            set { tagValue = value ?? "Untagged"; }
        }

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t is object; t = t.parentT)
                {
                    if (!t.go.activeSelfValue)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            activeSelfValue = value;
            if (before != activeInHierarchy)
            {
                Engine.ActiveChanged(this, !before);
            }
        }

        public bool CompareTag(string tag)
        {
            return tagValue == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = AddSilently(componentType);
            Engine.Activate(c);
            return c;
        }

        /// <summary>Creates and attaches a component without any message.</summary>
        internal Component AddSilently(Type type)
        {
            Component c;
            Component.constructingOwner = this;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                Component.constructingOwner = null;
            }
            c.go = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                Collect(tr, list, includeInactive);
            }
            return list.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            foreach (Component c in GetComponentsInChildren<Component>(includeInactive))
            {
                if (type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> list, bool includeInactive)
        {
            foreach (Component c in t.go.components)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            foreach (Transform child in t.children)
            {
                if (includeInactive || child.go.activeSelfValue)
                {
                    Collect(child, list, includeInactive);
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t is object; t = t.parentT)
            {
                T found = t.go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>The first active scene object with that tag.</summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.ActiveSceneObjects())
            {
                if (go.tagValue == tag)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.ActiveSceneObjects().FindAll(go => go.tagValue == tag).ToArray();
        }

        /// <summary>The first active scene object with that name (or slash path).</summary>
        public static GameObject Find(string name)
        {
            GameObject found = name.IndexOf('/') >= 0 ? Engine.Find(name) : Engine.ActiveSceneObjects().Find(go => go.name == name);
            return found is object && found.activeInHierarchy ? found : null;
        }

        /// <summary>Calls the method of that name on every script of this (active) object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            object[] args = value == null ? new object[0] : new object[] { value };
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed)
                {
                    Messages.Send(c, methodName, args);
                }
            }
        }

        /// <summary>SendMessage on this object and every active descendant.</summary>
        public void BroadcastMessage(string methodName, object value = null)
        {
            foreach (Transform t in Engine.Subtree(tr, false))
            {
                t.go.SendMessage(methodName, value);
            }
        }
    }
}
