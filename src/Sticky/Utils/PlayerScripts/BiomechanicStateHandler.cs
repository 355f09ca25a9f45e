using System;
using System.Collections;
using UnityEngine;

namespace Sticky.Utils.PlayerScripts
{
    /// <summary>
    /// Holds the state (see BiomechanicState) its object's animation last entered and tells listeners
    /// when it enters one.
    /// </summary>
    public class BiomechanicStateHandler : MonoBehaviour
    {
        public event Action<string> BiomechanicStateEnteredEvent = delegate { };

        private string currentState;

        public bool IsInState(string state)
        {
            return currentState == state;
        }

        /// <summary>
        /// Sent by the animation when it enters a state.
        /// </summary>
        public void EnterState(string state)
        {
            currentState = state;
            BiomechanicStateEnteredEvent(state);
        }

        /// <summary>
        /// Coroutine that yields one frame at a time until the state is entered, with no time out.
        /// </summary>
        public IEnumerator WaitUntillIsInState(string state)
        {
            while (!IsInState(state))
            {
                yield return null;
            }
        }
    }
}
