// Stand-in for Unity's JsonUtility: the serializer's fields (public or [SerializeField]), no properties, no dictionaries;
// the JSON itself is read and written by System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
            {
                WriteObject(writer, obj, 0);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            // Nothing here rejects a T derived from UnityEngine.Object, so such a type is
            // constructed and filled like any other. Unity's FromJson instead throws for these
            // types and leaves them to FromJsonOverwrite.
            object result = Activator.CreateInstance(typeof(T), true);
            using JsonDocument doc = JsonDocument.Parse(json);
            ReadObject(doc.RootElement, result);
            return (T)result;
        }

        private static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            writer.WriteStartObject();
            foreach (FieldInfo f in Serializer.SerializedFields(obj.GetType()))
            {
                writer.WritePropertyName(f.Name);
                WriteValue(writer, f.GetValue(obj), f.FieldType, depth + 1);
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (type == typeof(float) || type == typeof(double))
            {
                writer.WriteNumberValue(Convert.ToDouble(value));
            }
            else if (type.IsPrimitive)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (typeof(IList).IsAssignableFrom(type))
            {
                // Element types that are themselves arrays or lists are written and read here as
                // nested JSON arrays. Unity's serializer does not support nested container types
                // at all.
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                writer.WriteStartArray();
                if (value != null)
                {
                    foreach (object item in (IList)value) WriteValue(writer, item, element, depth + 1);
                }
                writer.WriteEndArray();
            }
            else if (typeof(Object).IsAssignableFrom(type))
            {
                writer.WriteStartObject();
                writer.WriteNumber("instanceID", value is Object o && o ? o.InstanceId : 0);
                writer.WriteEndObject();
            }
            else if (value == null || depth > Serializer.MaxDepth)
            {
                // A null field of a serializable class is written here as an empty object. Unity
                // instead writes a default instance with all its fields.
                writer.WriteStartObject();
                writer.WriteEndObject();
            }
            else
            {
                WriteObject(writer, value, depth);
            }
        }

        private static void ReadObject(JsonElement element, object target)
        {
            if (element.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in Serializer.SerializedFields(target.GetType()))
            {
                if (!element.TryGetProperty(f.Name, out JsonElement value)) continue;
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(target, ReadValue(value, f.FieldType, f.GetValue(target)));
            }
        }

        private static object ReadValue(JsonElement value, Type type, object existing)
        {
            if (type == typeof(string)) return value.ValueKind == JsonValueKind.String ? value.GetString() : "";
            if (type == typeof(bool)) return value.ValueKind == JsonValueKind.True;
            if (type.IsEnum) return Enum.ToObject(type, value.GetInt64());
            if (type == typeof(float)) return (float)value.GetDouble();
            if (type == typeof(double)) return value.GetDouble();
            if (type.IsPrimitive) return Convert.ChangeType(value.GetInt64(), type);
            if (typeof(IList).IsAssignableFrom(type))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = new List<object>();
                if (value.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in value.EnumerateArray()) items.Add(ReadValue(item, element, null));
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            object target = existing ?? Activator.CreateInstance(type, true);
            ReadObject(value, target);
            return target;
        }
    }
}
