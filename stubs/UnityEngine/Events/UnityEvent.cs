// Part of the stand-in for the Unity engine: an event without arguments (a Button's onClick).
namespace UnityEngine.Events
{
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in Calls<UnityAction>())
            {
                call();
            }
        }
    }
}
