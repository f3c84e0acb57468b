// Part of the headless Unity engine stand-in for this project: Unity's rules for which fields are serialized.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Which fields Unity serializes (scene/prefab data, Instantiate clones, JsonUtility).
    internal static class SerializationRules
    {
        private static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();
        private static readonly Dictionary<Type, bool> typeCache = new Dictionary<Type, bool>();

        // The serialized instance fields of t, base classes first, engine base classes excluded.
        public static List<FieldInfo> Fields(Type t)
        {
            if (t == null || t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject))
            {
                return new List<FieldInfo>();
            }
            lock (cache)
            {
                if (!cache.TryGetValue(t, out List<FieldInfo> list))
                {
                    list = new List<FieldInfo>(Fields(t.BaseType));
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType))
                        {
                            list.Add(f);
                        }
                    }
                    cache[t] = list;
                }
                return list;
            }
        }

        // Unity's field-type rules, kept lenient for the stand-in's own types.
        public static bool IsSerializable(Type t)
        {
            lock (typeCache)
            {
                if (!typeCache.TryGetValue(t, out bool ok))
                {
                    typeCache[t] = true; // guards against recursion through self-referencing types
                    typeCache[t] = ok = Compute(t);
                }
                return ok;
            }
        }

        private static bool Compute(Type t)
        {
            if (t.IsPointer || t.IsByRef || t == typeof(object) || t == typeof(IntPtr) || t == typeof(UIntPtr) || t == typeof(decimal)
                || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsGenericTypeDefinition)
            {
                return false;
            }
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            Type element = ElementType(t);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializable(element);
            }
            bool system = t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal);
            // runtime listeners and other collections are not scene data
            return !t.IsAbstract && !system && !typeof(Events.UnityEventBase).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t)
                && (t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType && t.Assembly == typeof(SerializationRules).Assembly);
        }

        // Element type of a one-dimensional array or a List<T>, else null.
        public static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }
    }
}
