// Part of the stand-in for the Unity engine: the base of every engine object, with Unity's null
// semantics (a destroyed object compares equal to null), Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceID = 1;
        private int instanceID = nextInstanceID++;
        private string objectName;

        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceID;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return instanceID;
        }

        #region Destroy

        /// <summary>Destroys the object at the end of the current frame, as Unity does.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj))
            {
                return;
            }
            PlayerLoop.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            obj.DestroyNow();
        }

        /// <summary>Keeps the object's root GameObject when a scene is loaded.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            TransformOf(target).root.gameObject.keptOnLoad = true;
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject root in GameObject.All.ToArray())
            {
                if (!root.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(root))
                {
                    found.Add(root);
                }
                found.AddRange(root.components.Where(c => type.IsInstanceOfType(c)));
            }
            return found.ToArray();
        }

        #endregion

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // worldPositionStays is ignored: the clone always keeps its local values under parent,
            // as Unity does only when it is false.
            return (T)Clone(original, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = (T)Clone(original, null);
            // Position and rotation are set after Clone has already sent Awake and OnEnable, so
            // those see the original's values; in Unity they see these.
            TransformOf(clone).position = position;
            TransformOf(clone).rotation = rotation;
            return clone;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = (T)Clone(original, parent);
            TransformOf(clone).position = position;
            TransformOf(clone).rotation = rotation;
            return clone;
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Clone(original, parent);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate<Object>(original, position, rotation);
        }

        private static Transform TransformOf(Object o)
        {
            return o is GameObject go ? go.transform : ((Component)o).transform;
        }

        private static readonly MethodInfo memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Clones a GameObject tree with its components' fields; references inside the tree point at the copies.</summary>
        private static Object Clone(Object original, Transform parent)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                // This copy is shallow, so reference fields stay shared with the original, while
                // Unity copies serialized values into the new object.
                Object copy = (Object)memberwiseClone.Invoke(original, null);
                copy.instanceID = nextInstanceID++;
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject rootClone = CloneTree(sourceRoot, map);
            rootClone.name = sourceRoot.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    RemapFields(pair.Value, map);
                }
            }
            rootClone.transform.SetParent(parent, false);
            rootClone.RunActivation();
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform.GetType());
            clone.activeSelfValue = source.activeSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            map[source.transform] = clone.transform;
            source.transform.CopyTo(clone.transform);
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                CopyFields(component, copy);
                copy.ResetForClone(clone);
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        /// <summary>
        /// The stand-in's own state is copied as it is; a script's fields as Unity serializes them (public or
        /// [SerializeField]), others keep the values the new instance starts with.
        /// </summary>
        private static void CopyFields(Component source, Component copy)
        {
            for (Type type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsStandIn(field) || IsSerialized(field))
                    {
                        field.SetValue(copy, field.GetValue(source));
                    }
                }
            }
        }

        private static bool IsStandIn(FieldInfo field)
        {
            return field.DeclaringType.Assembly == typeof(Object).Assembly;
        }

        private static bool IsSerialized(FieldInfo field)
        {
            return !field.IsNotSerialized && !field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), true));
        }

        /// <summary>Points references into the cloned tree at the copies; a script's serialized values are copied deep, as Unity does.</summary>
        private static void RemapFields(object target, Dictionary<Object, Object> map)
        {
            for (Type type = target.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(target);
                    if (IsStandIn(field))
                    {
                        if (value is Object o && !ReferenceEquals(o, null) && map.TryGetValue(o, out Object mapped))
                        {
                            field.SetValue(target, mapped);
                        }
                    }
                    else if (IsSerialized(field))
                    {
                        field.SetValue(target, CopyValue(value, map, 0));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType || depth > 10)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (type.IsSerializable && !(value is Delegate))
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(copy, IsSerialized(field) ? CopyValue(field.GetValue(value), map, depth + 1) : field.GetValue(value));
                    }
                }
                return copy;
            }
            return value;
        }

        #endregion
    }
}
