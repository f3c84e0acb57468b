// Part of the headless Unity engine stand-in for this project: GameObject, the node of the scene hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool persistent;
        internal bool assetRoot;
        private readonly Transform tr;
        private string tagValue = "Untagged";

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

        // A prefab/template (or under one): not in any scene, gets no messages.
        internal bool IsAsset => Up(go => go.assetRoot);

        public Transform transform => tr;

        public GameObject gameObject => this;

        public string tag
        {
            get => tagValue;
            set => tagValue = value ?? "Untagged";
        }

        /// <summary>
        /// Any int is stored in this stub; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy => !Up(go => !go.activeSelfValue);

        private bool Up(Func<GameObject, bool> test)
        {
            for (Transform t = tr; t is object; t = t.parentT)
            {
                if (test(t.go))
                {
                    return true;
                }
            }
            return false;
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

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            // Any type is added here, even a second Transform; Unity refuses a second Transform
            // and returns null.
            Component c = AddSilently(componentType);
            Engine.Activate(c);
            return c;
        }

        // Without any message.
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

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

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

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                Collect(tr, list, includeInactive);
            }
            return list.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => Array.FindAll(GetComponentsInChildren<Component>(includeInactive), type.IsInstanceOfType);

        private static void Collect<T>(Transform t, List<T> list, bool includeInactive)
        {
            list.AddRange(t.go.GetComponents<T>());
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
            // Every ancestor is searched, active or not; Unity's GetComponentInParent skips
            // inactive objects by default.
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

        /// <summary>
        /// Only the tag text is compared here, so a tag that was never defined gives null; Unity
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.ActiveSceneObjects().Find(go => go.tagValue == tag);

        // To each live component while the object stays active.
        internal void Send(string message, params object[] args)
        {
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed && activeInHierarchy)
                {
                    Messages.Send(c, message, args);
                }
            }
        }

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
    }
}
