// Part of the stand-in for the Unity engine: the base of the UI components, whose OnEnable and
// OnDisable a subclass overrides.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
