// Part of the stand-in for the Unity engine: the state an animator is in, known by its name's hash.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int shortNameHash;

        public bool IsName(string name)
        {
            return shortNameHash != 0 && shortNameHash == Animator.StringToHash(name);
        }
    }
}
