// Part of the headless Unity engine stand-in for this project: Instantiate's deep copy of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Clones objects as Instantiate does: serialized fields copied, references inside the hierarchy remapped.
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
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source is null)
            {
                // Only a GameObject, a Component or a ScriptableObject can be cloned in this stub;
                // Unity's Instantiate also copies other Objects, such as a Material.
                throw new ArgumentException("Cannot instantiate a " + original.GetType().Name);
            }

            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(source, map, pairs);
            foreach ((Component from, Component to) in pairs)
            {
                CopyFields(from, to, map, 0);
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
            foreach (Transform t in Engine.Subtree(rt))
            {
                foreach (Component c in t.go.components.ToArray())
                {
                    Engine.Activate(c);
                }
            }
            return original is GameObject ? root : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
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
                pairs.Add((c, copy));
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
                if (TryCopy(f.GetValue(source), map, depth, out object copy))
                {
                    f.SetValue(target, copy);
                }
            }
        }

        // A deep copy of a serialized value; false when the field is to keep the clone's own value.
        private static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            if (value == null)
            {
                return true;
            }
            Type t = value.GetType();
            if (value is Events.UnityEventBase)
            {
                // A UnityEvent field gets a new, empty event in this stub, so listeners set up on
                // the original are not carried over to the clone, whereas Unity's Instantiate
                // copies the event's serialized persistent listeners.
                copy = Activator.CreateInstance(t, true);
                return true;
            }
            if (value is Object)
            {
                if (map.TryGetValue((Object)value, out Object mapped))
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
                    if (TryCopy(array.GetValue(i), map, depth + 1, out object item))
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
                    list.Add(TryCopy(entry, map, depth + 1, out object item) ? item : (element.IsValueType ? Activator.CreateInstance(element) : null));
                }
                copy = list;
                return true;
            }
            if (t.IsValueType)
            {
                CopyFields(value, value, map, depth + 1); // GetValue already handed us a boxed copy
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
    }
}
