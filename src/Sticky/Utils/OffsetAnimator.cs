/*
 * Passes a start delay to the animator's float parameter, once from the serialized value in Awake
 * and again whenever SetDelay is called.
 */
using UnityEngine;

namespace Sticky.Utils
{
    public class OffsetAnimator : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private float startDelay;

        protected void Awake()
        {
            this.SetDelay(startDelay);
        }

        public void SetDelay(float delay)
        {
            this.startDelay = delay;
            animator.SetFloat("startMinDelayHash", delay);
        }
    }
}
