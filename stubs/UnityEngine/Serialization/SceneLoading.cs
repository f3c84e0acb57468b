// Part of the headless Unity engine stand-in for this project: the scene-file part of loading (data files, wiring of unset references).
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class SceneLoading
    {
        // Fills target's serialized fields from Resources/<resourceName>.json.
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

        // Gives each still-unset serialized GameObject/Component field of c an object: for a field named like a prefab or
        // template a new asset, else the one scene object of a game MonoBehaviour type that the scene already holds, else a
        // child named like the field; new components are wired in turn. Arrays and lists are left alone.
        public static void Wire(Component c)
        {
            Wire(c, 0);
        }

        private static void Wire(Component c, int depth)
        {
            if (c == null || depth > 6 || IsEngineType(c.GetType()))
            {
                return;
            }
            foreach (FieldInfo f in SerializationRules.Fields(c.GetType()))
            {
                Type t = f.FieldType;
                bool isGameObject = t == typeof(GameObject);
                if (!isGameObject && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t == typeof(Component)
                    || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) || f.GetValue(c) is Object current && current != null)
                {
                    continue;
                }
                object value = f.Name.Contains("Prefab") || f.Name.Contains("prefab") || f.Name.Contains("Template")
                    ? Make(f.Name, null, t, depth)
                    : (!isGameObject && typeof(MonoBehaviour).IsAssignableFrom(t) && !IsEngineType(t) ? FindSingle(t, c) : null)
                        ?? Make(f.Name, c.transform, t, depth);
                f.SetValue(c, value);
            }
        }

        // A new object named name: a child of parent, or an asset without one.
        private static object Make(string name, Transform parent, Type t, int depth)
        {
            var go = new GameObject(name);
            if (parent is null)
            {
                Engine.MarkAsset(go);
            }
            else
            {
                go.transform.SetParent(parent, false);
            }
            if (t == typeof(GameObject) || t == typeof(Transform))
            {
                return t == typeof(GameObject) ? go : go.transform;
            }
            Component added = go.AddComponent(t);
            Wire(added, depth + 1);
            return added;
        }

        // The one live scene object (active or not) of type t other than self, else null.
        private static Component FindSingle(Type t, Component self)
        {
            Component[] all = Engine.Roots.Where(root => root != null && !root.IsAsset).SelectMany(root => root.GetComponentsInChildren(t, true))
                .Where(candidate => candidate != self && !candidate.gameObject.IsAsset).ToArray();
            return all.Length == 1 ? all[0] : null;
        }

        private static bool IsEngineType(Type t)
        {
            return (t.Namespace + ".").StartsWith("UnityEngine.", StringComparison.Ordinal);
        }
    }
}
