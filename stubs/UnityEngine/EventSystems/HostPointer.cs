// Part of the stand-in for the Unity engine: the host's pointer. A click on a GameObject sends what
// Unity's event system sends when a tap lands on it: OnPointerDown to the nearest GameObject up the
// hierarchy that handles it, OnPointerUp to that pressed GameObject, then OnPointerClick to it if it is
// also the nearest that handles clicks. Only enabled components of an active GameObject get them;
// what a handler throws is logged.
using System;

namespace UnityEngine.EventSystems
{
    public static class HostPointer
    {
        public static void Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return;
            }
            var eventData = new PointerEventData(EventSystem.current);
            GameObject pressed = HandlerOf<IPointerDownHandler>(target);
            Execute<IPointerDownHandler>(pressed, h => h.OnPointerDown(eventData));
            pressed = pressed ?? HandlerOf<IPointerClickHandler>(target);
            Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(eventData));
            if (pressed != null && pressed == HandlerOf<IPointerClickHandler>(target))
            {
                Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(eventData));
            }
        }

        private static bool Receives(Component component)
        {
            return !(component is Behaviour behaviour) || behaviour.isActiveAndEnabled;
        }

        /// <summary>The nearest GameObject from this one up to the root that has a component receiving T.</summary>
        private static GameObject HandlerOf<T>(GameObject target)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                foreach (T handler in t.gameObject.GetComponents<T>())
                {
                    if (Receives(handler as Component))
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        private static void Execute<T>(GameObject target, Action<T> send)
        {
            if (target == null)
            {
                return;
            }
            foreach (T handler in target.GetComponents<T>())
            {
                if (!Receives(handler as Component))
                {
                    continue;
                }
                try
                {
                    send(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
