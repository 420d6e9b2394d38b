// Stand-in for the Unity engine's JsonUtility: an object's serialized fields to and from JSON,
// handed on to System.Text.Json with the engine's rules: public and [SerializeField] fields
// (not properties) of the types the engine serializes (primitives, strings, enums, [Serializable]
// classes and structs, and arrays and Lists of them; no dictionaries, no other generic types);
// a null string is written as "", a null array or List as [], a null nested object as one with
// its default values; fields the JSON lacks keep their values; ISerializationCallbackReceiver
// hears before writing and after reading.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>Writes and reads objects as JSON, field by field.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { EngineFields } },
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };

        public static string ToJson(object obj)
        {
            return obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            return (T)JsonSerializer.Deserialize(json, typeof(T), options);
        }

        /// <summary>Gives each object type the fields the engine would serialize, in place of its properties.</summary>
        static void EngineFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            if (!info.Type.IsAbstract) info.CreateObject = () => Create(info.Type);
            var names = new HashSet<string>();
            for (var t = info.Type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Runtime.Serialized(f) || !Serializable(f.FieldType) || !names.Add(f.Name)) continue;
                    var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = o => Filled(f.GetValue(o), f.FieldType);
                    p.Set = f.SetValue;
                    info.Properties.Add(p);
                }
            }
            if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(info.Type))
            {
                info.OnSerializing = o => ((ISerializationCallbackReceiver)o).OnBeforeSerialize();
                info.OnDeserialized = o => ((ISerializationCallbackReceiver)o).OnAfterDeserialize();
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || t.IsArray || t.IsGenericType || t.IsAbstract || t.IsInterface) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Filled(object value, Type type)
        {
            if (value != null) return value;
            if (type == typeof(string)) return string.Empty;
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            return Create(type);
        }

        /// <summary>A new object of the type, through its parameterless constructor where it has one, as the engine does.</summary>
        static object Create(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }
    }

    /// <summary>Lets an object prepare its fields before it is serialized and rebuild from them after.</summary>
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
