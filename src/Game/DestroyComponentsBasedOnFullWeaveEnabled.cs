/*
 * Reads the boolean rule "fullWeaveEnabled" from the RuleService held by the global service
 * locator, then destroys every component in one of two inspector-assigned arrays. The first array
 * is destroyed when the rule is true, and the second one otherwise.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
    public class DestroyComponentsBasedOnFullWeaveEnabled : MonoBehaviour
    {
        #region Serialized Fields
        [SerializeField]
        private Component[] componentsToDestroyIfEnabled = null;
        [SerializeField]
        private Component[] componentsToDestroyIfDisabled = null;
        #endregion

        #region Lifecycle
        protected void Awake()
        {
            // The rule is read only once, in Awake, so a later change to it neither destroys the
            // other set nor brings back components already destroyed.
            if (GlobalServiceLocator.Instance.Get<RuleService>().GetBoolRule("fullWeaveEnabled", false).Value)
            {
                foreach (Component component in componentsToDestroyIfEnabled)
                {
                    Destroy(component);
                }
            }
            else
            {
                foreach (Component component in componentsToDestroyIfDisabled)
                {
                    Destroy(component);
                }
            }
        }
        #endregion
    }
}
