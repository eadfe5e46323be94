// Stand-in for the Unity engine: JsonUtility, JSON for serializable fields (on System.Text.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>
    /// Reads and writes the fields Unity serializes: public fields (not static, const, readonly or
    /// [NonSerialized]), base class fields first. Their types are primitives, strings, enums (as
    /// numbers), the engine's value types, [Serializable] classes and structs, and Lists and arrays
    /// of these. References to engine objects (sprites, prefabs, GameObjects) and other types are
    /// skipped. Null strings, lists and [Serializable] classes are written as empty ones, as Unity
    /// does.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UseUnityFields } },
        };

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        /// <summary>A new object of type from the JSON; engine objects must use FromJsonOverwrite.</summary>
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (string.IsNullOrWhiteSpace(json)) return null;
            return JsonSerializer.Deserialize(json, type, options);
        }

        /// <summary>
        /// Reads the JSON into an existing object (a plain object, a ScriptableObject or a
        /// MonoBehaviour). Fields absent from the JSON keep their values; nested [Serializable]
        /// objects are overwritten in place the same way.
        /// </summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrWhiteSpace(json)) return;
            using JsonDocument doc = JsonDocument.Parse(json);
            Populate(objectToOverwrite, doc.RootElement);
        }

        static void Populate(object target, JsonElement json)
        {
            if (json.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (!json.TryGetProperty(f.Name, out JsonElement value)) continue;
                Type t = f.FieldType;
                object current = f.GetValue(target);
                if (value.ValueKind == JsonValueKind.Object && current != null && !IsCollection(t) && (!t.IsValueType || IsStruct(t)))
                {
                    Populate(current, value);
                    if (t.IsValueType) f.SetValue(target, current);
                }
                else
                {
                    f.SetValue(target, value.Deserialize(t, options));
                }
            }
        }

        static void UseUnityFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (FieldInfo f in SerializedFields(info.Type))
            {
                FieldInfo field = f;
                JsonPropertyInfo p = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                p.Get = o => field.GetValue(o) ?? EmptyValue(field.FieldType);
                p.Set = (o, v) => field.SetValue(o, v);
                info.Properties.Add(p);
            }
            // Unity keeps no null strings, lists or [Serializable] classes: a field the JSON lacks
            // comes back empty.
            info.OnDeserialized = o =>
            {
                foreach (FieldInfo f in SerializedFields(info.Type))
                    if (f.GetValue(o) == null) f.SetValue(o, EmptyValue(f.FieldType));
            };
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>The fields Unity would serialize on type, base classes first.</summary>
        static List<FieldInfo> SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out List<FieldInfo> cached)) return cached;
                List<Type> chain = new List<Type>();
                // Fields of the engine's own classes (Object, Component, MonoBehaviour...) are not data.
                for (Type t = type; t != null && t != typeof(object) && !(t.IsClass && t.Assembly == typeof(Object).Assembly); t = t.BaseType)
                    chain.Insert(0, t);
                List<FieldInfo> fields = new List<FieldInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(flags))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!f.IsPublic) continue;
                        if (IsSerializableType(f.FieldType, true)) fields.Add(f);
                    }
                }
                fieldCache[type] = fields;
                return fields;
            }
        }

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (typeof(Object).IsAssignableFrom(t) || t.IsPointer || t.IsAbstract || t.IsInterface) return false;
            if (IsCollection(t)) return allowCollection && IsSerializableType(ElementType(t), false);
            // Other collections (dictionaries, sets) and the runtime's own types are not serialized.
            if (typeof(IEnumerable).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false;
            return (t.IsValueType && t.Assembly == typeof(Object).Assembly) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsCollection(Type t) => (t.IsArray && t.GetArrayRank() == 1) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static bool IsStruct(Type t) => t.IsValueType && !t.IsPrimitive && !t.IsEnum;

        static object EmptyValue(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsCollection(t)) return (IList)Activator.CreateInstance(t);
            if (t.IsClass && t.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(t);
            return null;
        }
    }
}
