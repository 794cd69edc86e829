// Stand-in for Unity's serializer as Instantiate and the scene loader use it: which fields are serialized, their copy, and the values a loaded field never lacks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        /// <summary>
        /// In this stub nesting is cut off after depth 7, below Unity's serialization depth limit
        /// of 10.
        /// </summary>
        internal const int MaxDepth = 7;

        private static bool IsEngineType(Type t) => t.Assembly == EngineAssembly;

        /// <summary>The fields Unity serializes on a type: public or [SerializeField], of a serializable type.
        /// The stand-in's own types keep all their state, but what they mark [NonSerialized].</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject)) break;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) continue;
                    if (IsEngineType(t))
                    {
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        yield return f;
                        continue;
                    }
                    if (f.IsInitOnly) continue;
                    bool marked = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (marked && IsSerializableType(f.FieldType)) yield return f;
                }
            }
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableElement(t);
        }

        private static bool IsSerializableElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(object).Assembly) return false;
            return t.IsValueType && IsEngineType(t) || t.IsSerializable;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fromBehaviour && to is Behaviour toBehaviour)
            {
                toBehaviour.enabled = fromBehaviour.enabled;
            }
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, Clone(f.GetValue(from), map, 0));
            }
            if (to is Component c) FillNulls(c);
        }

        private static object Clone(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > MaxDepth) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Clone(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(Clone(item, map, depth + 1));
                return list;
            }
            if (!t.IsSerializable && !(t.IsValueType && IsEngineType(t))) return value;
            object result = t.IsValueType ? value : Create(t);
            foreach (FieldInfo f in SerializedFields(t))
            {
                f.SetValue(result, Clone(f.GetValue(value), map, depth + 1));
            }
            return result;
        }

        private static object Create(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>What the loader gives a serialized field of a game script that holds nothing: "" for a
        /// string, an empty array or list, a new instance of a [Serializable] class.</summary>
        internal static void FillNulls(object target) => FillNulls(target, 0);

        private static void FillNulls(object target, int depth)
        {
            if (target == null || depth > MaxDepth) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (IsEngineType(f.DeclaringType)) continue;
                object value = f.GetValue(target);
                Type t = f.FieldType;
                if (value == null)
                {
                    value = Empty(t);
                    if (value == null) continue;
                    f.SetValue(target, value);
                }
                if (t.IsValueType || value is string || value is Object) continue;
                if (value is IList items)
                {
                    Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    if (element.IsValueType || element == typeof(string) || typeof(Object).IsAssignableFrom(element)) continue;
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i] == null) items[i] = Empty(element);
                        FillNulls(items[i], depth + 1);
                    }
                    continue;
                }
                if (!IsEngineType(t)) FillNulls(value, depth + 1);
            }
        }

        private static object Empty(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t) || t.IsValueType) return null;
            return Create(t);
        }
    }
}
