// Part of the headless Unity engine stand-in for this project: the scene-file part of loading (data files, wiring of unset references).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What a scene file would do: fill serialized fields from data, and give unset engine references objects.</summary>
    public static class SceneLoading
    {
        private const int MaxDepth = 6;

        /// <summary>Fills target's serialized fields from Resources/&lt;resourceName&gt;.json (JsonUtility.FromJsonOverwrite).</summary>
        public static void Fill(Object target, string resourceName)
        {
            TextAsset data = Resources.Load<TextAsset>(resourceName);
            if (data == null)
            {
                Debug.LogError("SceneLoading.Fill: no data file Resources/" + resourceName);
                return;
            }
            JsonUtility.FromJsonOverwrite(data.text, target);
        }

        /// <summary>Adds a T to go and wires its unset references.</summary>
        public static T AddWired<T>(GameObject go) where T : Component
        {
            T c = go.AddComponent<T>();
            Wire(c);
            return c;
        }

        /// <summary>
        /// Gives each still-unset serialized GameObject/Component field of c an object: a child named like the field
        /// (with the field's component, wired in turn), the one scene object of a game MonoBehaviour type that the scene
        /// already holds, or, for a field named like a prefab or template, a new asset built the same way. Arrays and
        /// lists are left alone.
        /// </summary>
        public static void Wire(Component c)
        {
            Wire(c, 0);
        }

        private static void Wire(Component c, int depth)
        {
            if (c == null || depth > MaxDepth || IsEngineType(c.GetType()))
            {
                return;
            }
            foreach (FieldInfo f in SerializationRules.Fields(c.GetType()))
            {
                Type t = f.FieldType;
                bool isGameObject = t == typeof(GameObject);
                if (!isGameObject && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t == typeof(Component)
                    || t == typeof(Behaviour) || t == typeof(MonoBehaviour)))
                {
                    continue;
                }
                object current = f.GetValue(c);
                if (current != null && (Object)current != null)
                {
                    continue;
                }
                bool asset = f.Name.Contains("Prefab") || f.Name.Contains("prefab") || f.Name.Contains("Template");
                object value;
                if (asset)
                {
                    value = MakeAsset(f.Name, t, depth);
                }
                else if (!isGameObject && typeof(MonoBehaviour).IsAssignableFrom(t) && !IsEngineType(t) && TryFindSingle(t, c, out value))
                {
                    // a dialog or panel that the scene already holds once is shared
                }
                else
                {
                    value = MakeChild(c.transform, f.Name, t, depth);
                }
                f.SetValue(c, value);
            }
        }

        private static object MakeChild(Transform parent, string name, Type t, int depth)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return Populate(go, t, depth);
        }

        private static object MakeAsset(string name, Type t, int depth)
        {
            var go = new GameObject(name);
            Engine.MarkAsset(go);
            return Populate(go, t, depth);
        }

        private static object Populate(GameObject go, Type t, int depth)
        {
            if (t == typeof(GameObject))
            {
                return go;
            }
            if (t == typeof(Transform))
            {
                return go.transform;
            }
            Component added = go.AddComponent(t);
            Wire(added, depth + 1);
            return added;
        }

        /// <summary>The one live scene object (active or not) of type t, other than the one being wired.</summary>
        private static bool TryFindSingle(Type t, Component self, out object found)
        {
            found = null;
            var all = new List<Component>();
            foreach (GameObject root in Engine.Roots)
            {
                if (root == null || root.IsAsset)
                {
                    continue;
                }
                foreach (Component candidate in root.GetComponentsInChildren(t, true))
                {
                    if (candidate != self && !candidate.gameObject.IsAsset)
                    {
                        all.Add(candidate);
                    }
                }
            }
            if (all.Count != 1)
            {
                return false;
            }
            found = all[0];
            return true;
        }

        private static bool IsEngineType(Type t)
        {
            return t.Namespace != null && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine.", StringComparison.Ordinal));
        }
    }
}
