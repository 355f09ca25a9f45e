// Part of the stand-in for the Unity engine: a proxy of a Java object. There is no Java here, so a
// call does nothing and answers empty: another empty proxy where a Java object is asked for, else
// the type's default.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal AndroidJavaObject()
        {
        }

        public AndroidJavaObject(string className, params object[] args)
        {
        }

        private static T Empty<T>()
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Empty<T>();
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return Empty<T>();
        }

        public void Dispose()
        {
        }
    }
}
