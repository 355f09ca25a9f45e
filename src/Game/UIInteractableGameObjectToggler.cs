/*
 * Mirrors a Selectable's interactable state onto two lists of GameObjects: the first list is
 * active and the second inactive while it is interactable, and the reverse otherwise. Awake
 * applies this once and Update re-applies it every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class UIInteractableGameObjectToggler : MonoBehaviour
    {
        [SerializeField] private Selectable selectable;
        [SerializeField] private GameObject[] enabledWhileInteractable;
        [SerializeField] private GameObject[] disableWhileInteractable;

        protected void Awake()
        {
            SetGameObjectStates();
        }

        protected void Update()
        {
            SetGameObjectStates();
        }

        private void SetGameObjectStates()
        {
            foreach (var go in enabledWhileInteractable)
            {
                go.SetActive(selectable.IsInteractable());
            }

            foreach (var go in disableWhileInteractable)
            {
                go.SetActive(!selectable.IsInteractable());
            }
        }
    }
}
