// Part of the headless Unity engine stand-in for this project: Unity's rules for which fields are serialized.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Which fields Unity serializes (scene/prefab data, Instantiate clones, JsonUtility).</summary>
    internal static class SerializationRules
    {
        private static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();
        private static readonly Dictionary<Type, bool> typeCache = new Dictionary<Type, bool>();

        /// <summary>The serialized instance fields of t, base classes first, engine base classes excluded.</summary>
        public static List<FieldInfo> Fields(Type t)
        {
            lock (cache)
            {
                List<FieldInfo> list;
                if (cache.TryGetValue(t, out list))
                {
                    return list;
                }
                var chain = new List<Type>();
                for (Type b = t; b != null && !IsStopType(b); b = b.BaseType)
                {
                    chain.Insert(0, b);
                }
                list = new List<FieldInfo>();
                foreach (Type b in chain)
                {
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                        {
                            continue;
                        }
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        {
                            continue;
                        }
                        if (!IsSerializable(f.FieldType))
                        {
                            continue;
                        }
                        list.Add(f);
                    }
                }
                cache[t] = list;
                return list;
            }
        }

        /// <summary>Whether a field of type t is serialized at all (Unity's field-type rules, kept lenient for the stand-in's own types).</summary>
        public static bool IsSerializable(Type t)
        {
            lock (typeCache)
            {
                bool ok;
                if (!typeCache.TryGetValue(t, out ok))
                {
                    typeCache[t] = true; // guards against recursion through self-referencing types
                    ok = Compute(t);
                    typeCache[t] = ok;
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
            if (t.IsAbstract || (t.IsGenericType && t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)))
            {
                return false;
            }
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t) || typeof(System.Collections.IEnumerable).IsAssignableFrom(t))
            {
                return false; // runtime listeners and other collections are not scene data
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == typeof(SerializationRules).Assembly))
            {
                return t.Namespace == null || !t.Namespace.StartsWith("System", StringComparison.Ordinal);
            }
            return false;
        }

        /// <summary>Element type of a one-dimensional array or a List&lt;T&gt;, else null.</summary>
        public static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return t.GetGenericArguments()[0];
            }
            return null;
        }

        private static bool IsStopType(Type t)
        {
            return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }
    }
}
