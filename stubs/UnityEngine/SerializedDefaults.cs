// Part of the stand-in for the Unity engine: what Unity's serialization gives a script's serialized
// fields that its data leaves empty: an empty string, an empty array or list, a new serializable object.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedDefaults
    {
        internal static void Apply(object target, int depth = 0)
        {
            for (Type type = target.GetType(); type != null && type != typeof(object) && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }
                    object value = field.GetValue(target);
                    if (value == null)
                    {
                        value = Default(field.FieldType);
                        field.SetValue(target, value);
                    }
                    if (value != null && depth < 7 && !(value is Object) && !(value is string) && !(value is IEnumerable) && field.FieldType.IsClass && field.FieldType.IsSerializable)
                    {
                        Apply(value, depth + 1);
                    }
                }
            }
        }

        private static object Default(Type type)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return null;
        }
    }
}
