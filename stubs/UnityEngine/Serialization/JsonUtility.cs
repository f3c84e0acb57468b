// Part of the headless Unity engine stand-in for this project: JsonUtility with Unity's field rules and the data-file reference rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        private static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // An engine object reference is written as its name.
        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                WriteObject(writer, obj, obj.GetType());
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        // Fields missing from the JSON keep their initial values.
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default;
            }
            if (typeof(Object).IsAssignableFrom(typeof(T)))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            }
            object target = Activator.CreateInstance(typeof(T), true);
            Read(json, target);
            return (T)target;
        }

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

        private static object Warn(string message, object result)
        {
            Debug.LogWarning("JsonUtility: " + message);
            return result;
        }

        private static void WriteObject(Utf8JsonWriter w, object obj, Type type)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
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
                // Unity's JsonUtility writes such a field as an object holding the referenced
                // object's instance ID, not its name.
                w.WriteStringValue((Object)v == null ? null : ((Object)v).name); // null writes null
            }
            else if (t == typeof(string))
            {
                w.WriteStringValue((string)v ?? "");
            }
            else if (v == null)
            {
                // Unity's serializer has no null for a serializable class or collection field and
                // writes a default object or an empty array instead. This stub writes null, which
                // ReadValue reads back as null for a reference type and as the field's current
                // value for a value type.
                w.WriteNullValue();
            }
            else if (v is bool b)
            {
                w.WriteBooleanValue(b);
            }
            else if ((v is float || v is double) && !double.IsFinite(Convert.ToDouble(v)))
            {
                w.WriteStringValue(((IFormattable)v).ToString(null, Inv)); // NaN and infinities
            }
            else if (v is float f)
            {
                w.WriteNumberValue(f);
            }
            else if (v is double d)
            {
                w.WriteNumberValue(d);
            }
            else if (v is ulong u)
            {
                w.WriteNumberValue(u);
            }
            else if (t.IsEnum || t.IsPrimitive)
            {
                w.WriteNumberValue(Convert.ToInt64(v, Inv));
            }
            else if (SerializationRules.ElementType(t) is Type element)
            {
                w.WriteStartArray();
                foreach (object item in (IEnumerable)v)
                {
                    WriteValue(w, item, element);
                }
                w.WriteEndArray();
            }
            else
            {
                WriteObject(w, v, t);
            }
        }

        private static void ReadInto(JsonElement el, object target)
        {
            List<FieldInfo> fields = SerializationRules.Fields(target.GetType());
            foreach (FieldInfo f in fields)
            {
                if (el.TryGetProperty(f.Name, out JsonElement v))
                {
                    f.SetValue(target, ReadValue(v, f.FieldType, f.GetValue(target)));
                }
            }
            // an asset made from data may carry its name
            if (target is Object asset && asset != null && !(asset is Component) && !(asset is GameObject) && el.TryGetProperty("name", out JsonElement name)
                && name.ValueKind == JsonValueKind.String && !fields.Exists(f => f.Name == "name"))
            {
                asset.name = name.GetString();
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private static object ReadValue(JsonElement el, Type t, object existing)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                // Unity's JsonUtility matches references by instance ID. The name lookup, the
                // "$type" key and the new instances made in ReadReference are this stub's own
                // data-file rule and have no Unity counterpart.
                return ReadReference(el, t, existing);
            }
            JsonValueKind k = el.ValueKind;
            if (k == JsonValueKind.Null || k == JsonValueKind.Undefined)
            {
                return t.IsValueType ? existing : null;
            }
            try
            {
                if (t == typeof(string))
                {
                    return k == JsonValueKind.String ? el.GetString() : el.GetRawText();
                }
                if (t.IsEnum)
                {
                    return k == JsonValueKind.String ? Enum.Parse(t, el.GetString(), true) : Enum.ToObject(t, el.GetInt64());
                }
                if (t.IsPrimitive)
                {
                    return ReadPrimitive(el, t);
                }
                if (SerializationRules.ElementType(t) is Type element)
                {
                    if (k != JsonValueKind.Array)
                    {
                        return existing;
                    }
                    object[] items = el.EnumerateArray().Select(i => ReadValue(i, element, element.IsValueType ? Activator.CreateInstance(element) : null)).ToArray();
                    if (t.IsArray)
                    {
                        Array array = Array.CreateInstance(element, items.Length);
                        Array.Copy(items, array, items.Length);
                        return array;
                    }
                    var list = (IList)Activator.CreateInstance(t);
                    Array.ForEach(items, i => list.Add(i));
                    return list;
                }
                if (k == JsonValueKind.Object)
                {
                    if (t.IsAbstract || t.IsInterface)
                    {
                        return existing;
                    }
                    object instance = existing ?? Activator.CreateInstance(t, true);
                    ReadInto(el, instance);
                    return instance;
                }
                // a scalar through an implicit conversion of t (ObscuredInt from 100, ObscuredString from "text")
                Type[] sources = k == JsonValueKind.Number ? new[] { typeof(int), typeof(float), typeof(double), typeof(long) }
                    : k == JsonValueKind.String ? new[] { typeof(string) }
                    : k == JsonValueKind.True || k == JsonValueKind.False ? new[] { typeof(bool) } : Type.EmptyTypes;
                foreach (Type source in sources)
                {
                    // Unity's JsonUtility does not call implicit conversion operators. Here a JSON
                    // number tries int, float, double, then long, and takes int or long only when
                    // the number fits. For example, 100 goes through an int operator, but
                    // 3000000000 skips it.
                    MethodInfo m = Array.Find(t.GetMethods(BindingFlags.Public | BindingFlags.Static), c => c.Name == "op_Implicit" && c.ReturnType == t
                        && c.GetParameters() is var ps && ps.Length == 1 && ps[0].ParameterType == source);
                    if (m != null && (source != typeof(int) || el.TryGetInt32(out _)) && (source != typeof(long) || el.TryGetInt64(out _)))
                    {
                        return m.Invoke(null, new[] { source == typeof(string) ? el.GetString() : ReadPrimitive(el, source) });
                    }
                }
            }
            catch (Exception e) when (e is FormatException or InvalidOperationException or OverflowException or ArgumentException)
            {
                Warn("cannot read " + el.GetRawText() + " as " + t.Name + ": " + e.Message, null);
            }
            return existing;
        }

        private static object ReadPrimitive(JsonElement el, Type t)
        {
            JsonValueKind k = el.ValueKind;
            bool isBool = k == JsonValueKind.True || k == JsonValueKind.False;
            if (t == typeof(bool))
            {
                return isBool ? el.GetBoolean() : k == JsonValueKind.Number ? el.GetDouble() != 0 : bool.Parse(el.GetString());
            }
            if (t == typeof(char) && k == JsonValueKind.String)
            {
                string s = el.GetString();
                return s.Length > 0 ? s[0] : '\0';
            }
            if (isBool || k == JsonValueKind.String)
            {
                return Convert.ChangeType(isBool ? (object)(el.GetBoolean() ? 1 : 0) : double.Parse(el.GetString(), NumberStyles.Float, Inv), t, Inv);
            }
            if (t == typeof(long) && el.TryGetInt64(out long l))
            {
                return l;
            }
            if (t == typeof(ulong) && el.TryGetUInt64(out ulong ul))
            {
                return ul;
            }
            return t == typeof(float) ? el.GetSingle() : Convert.ChangeType(el.GetDouble(), t, Inv);
        }

        // The data-file reference rule: object → new instance, string → asset by name, null → null.
        private static object ReadReference(JsonElement el, Type t, object existing)
        {
            if (el.ValueKind != JsonValueKind.Object)
            {
                return el.ValueKind == JsonValueKind.Null ? null : el.ValueKind == JsonValueKind.String ? FindAsset(el.GetString(), t)
                    : Warn("cannot read " + el.GetRawText() + " as a " + t.Name + " reference", existing);
            }
            // Unity's JsonUtility does not read a "$type" key. Here it picks a concrete subclass
            // of the field type, first by full name and then by short class name.
            bool named = el.TryGetProperty("$type", out JsonElement typeName) && typeName.ValueKind == JsonValueKind.String;
            Type concrete = named ? ResolveType(typeName.GetString(), t) : t;
            string problem = concrete == null ? "type '" + typeName.GetString() + "' not found or not a " + t.Name
                : concrete.IsAbstract ? "a " + t.Name + " field needs \"$type\" naming a concrete type"
                : typeof(Component).IsAssignableFrom(concrete) || concrete == typeof(GameObject) ? "cannot create a " + concrete.Name + " from data; name a registered prefab instead"
                : null;
            if (problem != null)
            {
                return Warn(problem, existing);
            }
            Object instance = typeof(ScriptableObject).IsAssignableFrom(concrete)
                ? ScriptableObject.CreateInstance(concrete)
                : (Object)Activator.CreateInstance(concrete, true);
            ReadInto(el, instance);
            return instance;
        }

        // A registered prefab (or its component), else a blank named placeholder of an art type.
        private static object FindAsset(string name, Type t)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                // Looking up prefabs by name and sharing placeholders per type are stub behaviour,
                // since Unity's JsonUtility never resolves references by name. Placeholders are
                // keyed by full type name plus asset name, so two fields naming the same asset of
                // one type get the same object.
                GameObject prefab = Engine.GetPrefab(name);
                if (prefab == null)
                {
                    return Warn("no prefab named '" + name + "' is registered", null);
                }
                if (t == typeof(GameObject))
                {
                    return prefab;
                }
                Component c = prefab.GetComponent(t);
                return c == null ? Warn("prefab '" + name + "' has no " + t.Name, c) : c;
            }
            if (t.IsAbstract || typeof(ScriptableObject).IsAssignableFrom(t))
            {
                return Warn("cannot make a " + t.Name + " named '" + name + "'", null);
            }
            string key = t.FullName + "/" + name;
            lock (placeholders)
            {
                if (!placeholders.TryGetValue(key, out Object o) || o == null)
                {
                    o = (Object)Activator.CreateInstance(t, true);
                    o.name = name;
                    placeholders[key] = o;
                }
                return o;
            }
        }

        // A type derived from baseType by full name, else by short class name, in every loaded assembly.
        private static Type ResolveType(string name, Type baseType)
        {
            string key = baseType.FullName + "|" + name;
            lock (typeCache)
            {
                if (typeCache.TryGetValue(key, out Type found))
                {
                    return found;
                }
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                found = assemblies.Select(a => a.GetType(name, false)).FirstOrDefault(c => c != null && baseType.IsAssignableFrom(c))
                    ?? assemblies.SelectMany(a =>
                    {
                        try
                        {
                            return a.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            return e.Types;
                        }
                    }).FirstOrDefault(c => c != null && c.Name == name && baseType.IsAssignableFrom(c));
                if (found != null)
                {
                    typeCache[key] = found;
                }
                return found;
            }
        }
    }
}
