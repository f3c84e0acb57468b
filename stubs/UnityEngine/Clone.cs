// Part of the headless Unity engine stand-in for this project: Instantiate's deep copy of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>Clones objects as Instantiate does: serialized fields copied, references inside the hierarchy remapped.</summary>
    internal static class Cloner
    {
        private const int MaxDepth = 10;

        internal static Object Clone(Object original, Transform parent, bool posed, Vector3 position, Quaternion rotation)
        {
            if (original is null || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject;
            if (source is null)
            {
                var component = original as Component;
                if (component is null)
                {
                    throw new ArgumentException("Cannot instantiate a " + original.GetType().Name);
                }
                source = component.go;
            }

            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(source, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map, 0);
            }
            root.name = source.name + "(Clone)";
            Transform rt = root.transform;
            if (parent is object)
            {
                rt.Link(parent);
            }
            if (posed)
            {
                rt.position = position;
                rt.rotation = rotation;
            }
            foreach (Transform t in Engine.Subtree(rt, true))
            {
                foreach (Component c in t.go.components.ToArray())
                {
                    Engine.Activate(c);
                }
            }
            return original is GameObject ? root : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name);
            go.activeSelfValue = source.activeSelfValue;
            go.tag = source.tag;
            go.layer = source.layer;
            Transform st = source.transform;
            Transform t = go.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            map[source] = go;
            map[st] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = go.AddSilently(c.GetType());
                if (c is Behaviour)
                {
                    ((Behaviour)copy).enabledValue = ((Behaviour)c).enabledValue;
                }
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st.children)
            {
                CloneTree(child.go, map, pairs).transform.Link(t);
            }
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializationRules.Fields(source.GetType()))
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                {
                    continue;
                }
                object copy;
                if (TryCopy(f.GetValue(source), map, depth, out copy))
                {
                    f.SetValue(target, copy);
                }
            }
        }

        /// <summary>A deep copy of a serialized value; false when the field is to keep the clone's own value.</summary>
        private static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            if (value == null)
            {
                return true;
            }
            Type t = value.GetType();
            if (IsUnityEvent(t))
            {
                copy = Activator.CreateInstance(t, true);
                return true;
            }
            if (value is Object)
            {
                Object mapped;
                if (map.TryGetValue((Object)value, out mapped))
                {
                    copy = mapped;
                }
                return true;
            }
            if (t.IsPrimitive || t.IsEnum || value is string)
            {
                return true;
            }
            if (value is Delegate || depth >= MaxDepth)
            {
                return false;
            }
            if (t.IsArray)
            {
                var array = (Array)value;
                Array result = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    if (TryCopy(array.GetValue(i), map, depth + 1, out item))
                    {
                        result.SetValue(item, i);
                    }
                }
                copy = result;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                Type element = t.GetGenericArguments()[0];
                foreach (object entry in (IList)value)
                {
                    object item;
                    list.Add(TryCopy(entry, map, depth + 1, out item) ? item : (element.IsValueType ? Activator.CreateInstance(element) : null));
                }
                copy = list;
                return true;
            }
            if (t.IsValueType)
            {
                object box = value; // GetValue already handed us a boxed copy
                CopyFields(value, box, map, depth + 1);
                copy = box;
                return true;
            }
            if (!SerializationRules.IsSerializable(t))
            {
                return false;
            }
            object instance = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, instance, map, depth + 1);
            copy = instance;
            return true;
        }

        private static bool IsUnityEvent(Type t)
        {
            for (Type k = t; k != null; k = k.BaseType)
            {
                if (k.FullName == "UnityEngine.Events.UnityEventBase")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
