// Part of the stand-in for the Unity engine: the base of the UI controls. It is interactable when it
// and every enabled CanvasGroup above it are; a pointer going down on it selects it in the event system.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public bool interactable { get; set; } = true;

        public bool IsInteractable()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return interactable;
        }

        public void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }

        /// <summary>
        /// As Unity's automatic navigation: of the other enabled, interactable Selectables, the one whose
        /// position lies most nearly straight below this one, nearer ones first; null if none lies below.
        /// </summary>
        public Selectable FindSelectableOnDown()
        {
            Vector3 down = transform.rotation * Vector3.down;
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable other in FindObjectsOfType<Selectable>())
            {
                Vector3 toOther = other.transform.position - transform.position;
                float dot = Vector3.Dot(down, toOther);
                if (other == this || !other.isActiveAndEnabled || !other.IsInteractable() || dot <= 0f)
                {
                    continue;
                }
                float score = dot / toOther.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = other;
                }
            }
            return best;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                Select();
            }
        }
    }
}
