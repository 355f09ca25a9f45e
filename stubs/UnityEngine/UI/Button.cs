// Part of the stand-in for the Unity engine: a UI button; a click invokes onClick when the button is
// active and interactable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable())
            {
                onClick.Invoke();
            }
        }

        /// <summary>A clone gets none of the listeners added at run time, as in Unity.</summary>
        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            onClick = new UnityEvent();
        }
    }
}
