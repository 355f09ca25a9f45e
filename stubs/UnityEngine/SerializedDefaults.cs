// Part of the stand-in for the Unity engine: what Unity's serialization gives a script's serialized
// fields that its data leaves empty: an empty string, an empty array or list, a new serializable object
// (in the elements of a list or an array too).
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
                    else if (value is IList list && depth < 7)
                    {
                        // The elements of a list or an array of serializable objects get theirs too.
                        foreach (object element in list)
                        {
                            if (element != null && !(element is Object) && !(element is string) && element.GetType().IsClass && element.GetType().IsSerializable)
                            {
                                Apply(element, depth + 1);
                            }
                        }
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
