// Part of the stand-in for the Unity engine: a data asset (the game's configs and libraries); it
// gets Awake and OnEnable when it is made.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = CreateLoaded(type, null);
            instance.name = type.Name;
            return instance;
        }

        /// <summary>Makes the asset, fills its fields from its JSON, then sends Awake and OnEnable.</summary>
        internal static ScriptableObject CreateLoaded(Type type, string json)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            if (json != null)
            {
                JsonUtility.FromJsonOverwrite(json, instance);
                SerializedDefaults.Apply(instance);
            }
            PlayerLoop.SendMessage(instance, "Awake");
            PlayerLoop.SendMessage(instance, "OnEnable");
            return instance;
        }
    }
}
