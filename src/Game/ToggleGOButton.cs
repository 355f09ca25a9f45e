/*
 * Spawns one instance of a prefab when the toggle turns on, and destroys it when the toggle turns
 * off.
 */
using UnityEngine;
using Sticky.Utils;

namespace Game
{
    public class ToggleGOButton : MonoBehaviour
    {
        [SerializeField]
        private GameObject prefab = null;

        private GameObject instance = null;
        [SerializeField] private UIElement toggleButtonElement = null;
        
        protected void Awake()
        {
            toggle.onValueChanged.AddListener(OnToggleClickedEvent);
        }

        private StickyToggle toggle { get { return toggleButtonElement.Get<StickyToggle>(); } }

        private void OnToggleClickedEvent(bool toggleOn)
        {
            // The instance checks keep at most one spawned copy. A repeated on event creates
            // nothing new, and an off event with no instance does nothing.
            if (toggleOn && instance == null)
            {
                instance = GameObject.Instantiate(prefab);
            }
            else if (!toggleOn && instance != null)
            {
                GameObject.Destroy(instance);
                instance = null;
            }
        }
    }

}
