using UnityEngine;

namespace WeaveUI
{
    /// <summary>
    ///     Helper component to activate 1 of the 2 given gameobjects
    /// </summary>
    public class DotControllerUI : MonoBehaviour
    {

        [SerializeField]
        private GameObject active;

        [SerializeField]
        private GameObject inactive;

        private bool currentState;

        protected void Awake()
        {
            SetGameObjects();
        }

        /// <summary>
        ///     Switch to active if active == true else switch back to inactive
        /// </summary>
        public void SwitchState(bool active)
        {
            // Returning early when the state is unchanged avoids toggling the two objects again;
            // currentState starts false, so Awake shows only the inactive object.
            if (currentState == active) return;

            currentState = active;
            SetGameObjects();
        }

        private void SetGameObjects()
        {
            active.SetActive(currentState);
            inactive.SetActive(!currentState);
        }
    }
}
