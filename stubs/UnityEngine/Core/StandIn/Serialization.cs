// Stand-in for Unity's serialization: which fields are serialized, reading them from JSON and writing them back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine.StandIn
{
    internal static class Serialization
    {
        private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Unity's rule: public or [SerializeField], not static, readonly or [NonSerialized], of a type it can store.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(Instance))
                .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsStorable(f.FieldType));
        }

        internal static string JsonName(FieldInfo field)
        {
            string name = field.Name;
            // Unity's JsonUtility names a [field: SerializeField] backing field as it stands,
            // angle brackets included; this stub reads and writes it under the property's name.
            return name.StartsWith("<") && name.Contains(">k__BackingField") ? name.Substring(1, name.IndexOf('>') - 1) : name;
        }

        private static bool IsStorable(Type type)
        {
            if (type.IsArray)
                return type.GetArrayRank() == 1 && IsStorable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsStorable(type.GetGenericArguments()[0]);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                return true;
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract || type.IsGenericType)
                return false;
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>
        /// Sets the members named in the JSON object: a field (a [field: SerializeField] property by the property's
        /// name), else a settable property. References are resolved by the caller.
        /// </summary>
        internal static void Populate(object target, JsonElement json, Func<string, Type, object> resolve)
        {
            Type type = target.GetType();
            foreach (JsonProperty property in json.EnumerateObject())
            {
                FieldInfo field = FindField(type, property.Name);
                if (field != null)
                {
                    field.SetValue(target, Read(property.Value, field.FieldType, resolve, field.GetValue(target)));
                    continue;
                }
                PropertyInfo setter = type.GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public);
                if (setter == null || !setter.CanWrite)
                    throw new InvalidOperationException($"{type.Name} has no serialized member '{property.Name}'.");
                setter.SetValue(target, Read(property.Value, setter.PropertyType, resolve, setter.CanRead ? setter.GetValue(target) : null));
            }
        }

        /// <summary>Serialized arrays, lists, strings and plain classes are never null once Unity has loaded an object.</summary>
        internal static void FillDefaults(object target)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                if (field.GetValue(target) != null)
                    continue;
                Type type = field.FieldType;
                if (type == typeof(string))
                    field.SetValue(target, string.Empty);
                else if (type.IsArray)
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if (!typeof(Object).IsAssignableFrom(type) && type.IsClass)
                    field.SetValue(target, Activator.CreateInstance(type, true));
            }
        }

        internal static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, Instance) ?? t.GetField($"<{name}>k__BackingField", Instance);
                if (field != null)
                    return field;
            }
            return null;
        }

        internal static object Read(JsonElement json, Type type, Func<string, Type, object> resolve, object existing = null)
        {
            if (json.ValueKind == JsonValueKind.Null)
                return null;
            if (typeof(Object).IsAssignableFrom(type))
                return resolve(json.GetString(), type);
            if (type == typeof(string))
                return json.GetString();
            if (type == typeof(bool))
                return json.GetBoolean();
            if (type.IsEnum)
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt32());
            if (type.IsPrimitive)
                return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type == typeof(LayerMask))
                return (LayerMask)json.GetInt32();
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                JsonElement[] items = json.EnumerateArray().ToArray();
                Array array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++)
                    array.SetValue(Read(items[i], element, resolve), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in json.EnumerateArray())
                    list.Add(Read(item, element, resolve));
                return list;
            }
            object value = existing ?? Activator.CreateInstance(type, true);
            Populate(value, json, resolve);
            return value;
        }

        internal static void Write(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null:
                    writer.WriteNullValue();
                    return;
                case string text:
                    writer.WriteStringValue(text);
                    return;
                case bool flag:
                    writer.WriteBooleanValue(flag);
                    return;
                case Enum _:
                    writer.WriteNumberValue(Convert.ToInt64(value));
                    return;
                case Object _:
                    // Unity's JsonUtility writes a UnityEngine.Object reference as its instance
                    // ID; this stub throws instead.
                    throw new NotSupportedException("The stand-in's JsonUtility writes no object references.");
                case IList list:
                    writer.WriteStartArray();
                    foreach (object item in list)
                        Write(writer, item);
                    writer.WriteEndArray();
                    return;
            }
            if (value.GetType().IsPrimitive)
            {
                writer.WriteNumberValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                return;
            }
            writer.WriteStartObject();
            foreach (FieldInfo field in SerializedFields(value.GetType()))
            {
                writer.WritePropertyName(JsonName(field));
                Write(writer, field.GetValue(value));
            }
            writer.WriteEndObject();
        }
    }
}
