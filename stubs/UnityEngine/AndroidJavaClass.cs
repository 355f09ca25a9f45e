// Part of the stand-in for the Unity engine: a proxy of a Java class; as AndroidJavaObject, it
// answers empty.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
