// Part of the headless Unity engine stand-in for this project: JsonUtility with Unity's field rules and the data-file reference rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Reads and writes JSON the way Unity's JsonUtility does (serialized fields only).</summary>
    public static class JsonUtility
    {
        private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        private static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        /// <summary>The serialized fields of obj as JSON; a UnityEngine.Object reference is written as its name.</summary>
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            var options = new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            if (prettyPrint)
            {
                options.IndentSize = 4;
            }
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, options))
                {
                    WriteObject(writer, obj, obj.GetType());
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            object o = FromJson(json, typeof(T));
            return o == null ? default(T) : (T)o;
        }

        /// <summary>A new instance of type filled from json (fields missing from the JSON keep their initial values).</summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            object target = Activator.CreateInstance(type, true);
            Read(json, target);
            return target;
        }

        /// <summary>Fills the serialized fields of objectToOverwrite (a plain object, MonoBehaviour or ScriptableObject) from json.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException("objectToOverwrite");
            }
            if (objectToOverwrite.GetType().IsValueType)
            {
                throw new ArgumentException("Cannot overwrite a boxed value type; use FromJson.");
            }
            Read(json, objectToOverwrite);
        }

        private static void Read(string json, object target)
        {
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                ReadInto(doc.RootElement, target);
            }
        }

        // ---- writing ----

        private static void WriteObject(Utf8JsonWriter w, object obj, Type type)
        {
            var receiver = obj as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnBeforeSerialize();
            }
            w.WriteStartObject();
            foreach (FieldInfo f in SerializationRules.Fields(type))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType);
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, object v, Type t)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                Object o = (Object)v;
                if (o == null)
                {
                    w.WriteNullValue();
                }
                else
                {
                    w.WriteStringValue(o.name);
                }
                return;
            }
            if (t == typeof(string))
            {
                w.WriteStringValue((string)v ?? "");
                return;
            }
            if (v == null)
            {
                w.WriteNullValue();
                return;
            }
            if (t.IsEnum)
            {
                w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture));
                return;
            }
            if (t.IsPrimitive)
            {
                WritePrimitive(w, v);
                return;
            }
            Type element = SerializationRules.ElementType(t);
            if (element != null)
            {
                w.WriteStartArray();
                foreach (object item in (IEnumerable)v)
                {
                    WriteValue(w, item, element);
                }
                w.WriteEndArray();
                return;
            }
            WriteObject(w, v, t);
        }

        private static void WritePrimitive(Utf8JsonWriter w, object v)
        {
            switch (Type.GetTypeCode(v.GetType()))
            {
                case TypeCode.Boolean:
                    w.WriteBooleanValue((bool)v);
                    break;
                case TypeCode.Single:
                    float f = (float)v;
                    if (float.IsNaN(f) || float.IsInfinity(f))
                    {
                        w.WriteStringValue(f.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        w.WriteNumberValue(f);
                    }
                    break;
                case TypeCode.Double:
                    double d = (double)v;
                    if (double.IsNaN(d) || double.IsInfinity(d))
                    {
                        w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        w.WriteNumberValue(d);
                    }
                    break;
                case TypeCode.UInt64:
                    w.WriteNumberValue((ulong)v);
                    break;
                case TypeCode.Char:
                    w.WriteNumberValue((char)v);
                    break;
                default:
                    w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture));
                    break;
            }
        }

        // ---- reading ----

        private static void ReadInto(JsonElement el, object target)
        {
            foreach (FieldInfo f in SerializationRules.Fields(target.GetType()))
            {
                JsonElement v;
                if (el.TryGetProperty(f.Name, out v))
                {
                    f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target)));
                }
            }
            JsonElement name;
            Object asset = target as Object;
            if (asset != null && !(asset is Component) && !(asset is GameObject) && el.TryGetProperty("name", out name)
                && name.ValueKind == JsonValueKind.String && SerializationRules.Fields(target.GetType()).Find(f => f.Name == "name") == null)
            {
                asset.name = name.GetString();
            }
            var receiver = target as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnAfterDeserialize();
            }
        }

        private static object ReadValue(JsonElement el, Type t, object existing)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                return ReadReference(el, t, existing);
            }
            if (el.ValueKind == JsonValueKind.Null || el.ValueKind == JsonValueKind.Undefined)
            {
                return t.IsValueType ? existing : null;
            }
            try
            {
                if (t == typeof(string))
                {
                    return el.ValueKind == JsonValueKind.String ? el.GetString() : el.GetRawText();
                }
                if (t.IsEnum)
                {
                    if (el.ValueKind == JsonValueKind.String)
                    {
                        return Enum.Parse(t, el.GetString(), true);
                    }
                    return Enum.ToObject(t, el.GetInt64());
                }
                if (t.IsPrimitive)
                {
                    return ReadPrimitive(el, t);
                }
                Type element = SerializationRules.ElementType(t);
                if (element != null)
                {
                    if (el.ValueKind != JsonValueKind.Array)
                    {
                        return existing;
                    }
                    var items = new List<object>();
                    foreach (JsonElement item in el.EnumerateArray())
                    {
                        items.Add(ReadValue(item, element, element.IsValueType ? Activator.CreateInstance(element) : null));
                    }
                    if (t.IsArray)
                    {
                        Array array = Array.CreateInstance(element, items.Count);
                        for (int i = 0; i < items.Count; i++)
                        {
                            array.SetValue(items[i], i);
                        }
                        return array;
                    }
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (object item in items)
                    {
                        list.Add(item);
                    }
                    return list;
                }
                if (el.ValueKind == JsonValueKind.Object)
                {
                    if (t.IsAbstract || t.IsInterface)
                    {
                        return existing;
                    }
                    object instance = existing ?? Activator.CreateInstance(t, true);
                    ReadInto(el, instance);
                    return instance;
                }
                object converted;
                if (TryImplicit(el, t, out converted))
                {
                    return converted;
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is OverflowException || e is ArgumentException)
            {
                Debug.LogWarning("JsonUtility: cannot read " + el.GetRawText() + " as " + t.Name + ": " + e.Message);
            }
            return existing;
        }

        private static object ReadPrimitive(JsonElement el, Type t)
        {
            if (t == typeof(bool))
            {
                if (el.ValueKind == JsonValueKind.True || el.ValueKind == JsonValueKind.False)
                {
                    return el.GetBoolean();
                }
                if (el.ValueKind == JsonValueKind.Number)
                {
                    return el.GetDouble() != 0;
                }
                return bool.Parse(el.GetString());
            }
            if (t == typeof(char) && el.ValueKind == JsonValueKind.String)
            {
                string s = el.GetString();
                return s.Length > 0 ? s[0] : '\0';
            }
            if (el.ValueKind == JsonValueKind.True || el.ValueKind == JsonValueKind.False)
            {
                return Convert.ChangeType(el.GetBoolean() ? 1 : 0, t, CultureInfo.InvariantCulture);
            }
            if (el.ValueKind == JsonValueKind.String)
            {
                return Convert.ChangeType(double.Parse(el.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
            }
            long l;
            if (t == typeof(long) && el.TryGetInt64(out l))
            {
                return l;
            }
            ulong ul;
            if (t == typeof(ulong) && el.TryGetUInt64(out ul))
            {
                return ul;
            }
            if (t == typeof(float))
            {
                return el.GetSingle();
            }
            if (t == typeof(double))
            {
                return el.GetDouble();
            }
            return Convert.ChangeType(el.GetDouble(), t, CultureInfo.InvariantCulture);
        }

        /// <summary>A JSON scalar through an implicit conversion operator of t (ObscuredInt from 100, ObscuredString from "text").</summary>
        private static bool TryImplicit(JsonElement el, Type t, out object result)
        {
            result = null;
            Type[] sources;
            switch (el.ValueKind)
            {
                case JsonValueKind.Number:
                    sources = new[] { typeof(int), typeof(float), typeof(double), typeof(long) };
                    break;
                case JsonValueKind.String:
                    sources = new[] { typeof(string) };
                    break;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    sources = new[] { typeof(bool) };
                    break;
                default:
                    return false;
            }
            foreach (Type source in sources)
            {
                if ((source == typeof(int) || source == typeof(long)) && !IsIntegral(el, source))
                {
                    continue;
                }
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    if (m.Name != "op_Implicit" || m.ReturnType != t)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType == source)
                    {
                        result = m.Invoke(null, new[] { ReadPrimitiveOrString(el, source) });
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool IsIntegral(JsonElement el, Type source)
        {
            int i;
            long l;
            return source == typeof(int) ? el.TryGetInt32(out i) : el.TryGetInt64(out l);
        }

        private static object ReadPrimitiveOrString(JsonElement el, Type t)
        {
            return t == typeof(string) ? el.GetString() : ReadPrimitive(el, t);
        }

        /// <summary>The data-file reference rule: object → new instance, string → asset by name, null → null.</summary>
        private static object ReadReference(JsonElement el, Type t, object existing)
        {
            switch (el.ValueKind)
            {
                case JsonValueKind.Null:
                    return null;
                case JsonValueKind.String:
                    return FindAsset(el.GetString(), t);
                case JsonValueKind.Object:
                    Type concrete = t;
                    JsonElement typeName;
                    if (el.TryGetProperty("$type", out typeName) && typeName.ValueKind == JsonValueKind.String)
                    {
                        concrete = ResolveType(typeName.GetString(), t);
                        if (concrete == null || !t.IsAssignableFrom(concrete))
                        {
                            Debug.LogWarning("JsonUtility: type '" + typeName.GetString() + "' not found or not a " + t.Name);
                            return existing;
                        }
                    }
                    if (concrete.IsAbstract)
                    {
                        Debug.LogWarning("JsonUtility: a " + t.Name + " field needs \"$type\" naming a concrete type");
                        return existing;
                    }
                    if (typeof(Component).IsAssignableFrom(concrete) || concrete == typeof(GameObject))
                    {
                        Debug.LogWarning("JsonUtility: cannot create a " + concrete.Name + " from data; name a registered prefab instead");
                        return existing;
                    }
                    Object instance = typeof(ScriptableObject).IsAssignableFrom(concrete)
                        ? ScriptableObject.CreateInstance(concrete)
                        : (Object)Activator.CreateInstance(concrete, true);
                    ReadInto(el, instance);
                    return instance;
                default:
                    Debug.LogWarning("JsonUtility: cannot read " + el.GetRawText() + " as a " + t.Name + " reference");
                    return existing;
            }
        }

        /// <summary>A registered prefab (or its component), else a blank named placeholder of an art type.</summary>
        private static object FindAsset(string name, Type t)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject prefab = Engine.GetPrefab(name);
                if (prefab == null)
                {
                    Debug.LogWarning("JsonUtility: no prefab named '" + name + "' is registered");
                    return null;
                }
                if (t == typeof(GameObject))
                {
                    return prefab;
                }
                Component c = prefab.GetComponent(t);
                if (c == null)
                {
                    Debug.LogWarning("JsonUtility: prefab '" + name + "' has no " + t.Name);
                }
                return c;
            }
            if (t.IsAbstract || typeof(ScriptableObject).IsAssignableFrom(t))
            {
                Debug.LogWarning("JsonUtility: cannot make a " + t.Name + " named '" + name + "'");
                return null;
            }
            string key = t.FullName + "/" + name;
            lock (placeholders)
            {
                Object o;
                if (!placeholders.TryGetValue(key, out o) || o == null)
                {
                    o = (Object)Activator.CreateInstance(t, true);
                    o.name = name;
                    placeholders[key] = o;
                }
                return o;
            }
        }

        /// <summary>A type derived from baseType by full name, else by short class name, in every loaded assembly.</summary>
        internal static Type ResolveType(string name, Type baseType)
        {
            string key = baseType.FullName + "|" + name;
            lock (typeCache)
            {
                Type found;
                if (typeCache.TryGetValue(key, out found))
                {
                    return found;
                }
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    found = a.GetType(name, false);
                    if (found != null && baseType.IsAssignableFrom(found))
                    {
                        break;
                    }
                    found = null;
                }
                if (found == null)
                {
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try
                        {
                            types = a.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            types = e.Types;
                        }
                        foreach (Type candidate in types)
                        {
                            if (candidate != null && candidate.Name == name && baseType.IsAssignableFrom(candidate))
                            {
                                found = candidate;
                                break;
                            }
                        }
                        if (found != null)
                        {
                            break;
                        }
                    }
                }
                if (found != null)
                {
                    typeCache[key] = found;
                }
                return found;
            }
        }
    }
}
