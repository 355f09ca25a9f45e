/*
 * A trigger pickup: when an object tagged Player enters it, it adds timeAmount to the current
 * objective's remaining time if that objective is time-limited.
 */
using UnityEngine;

namespace Game
{
    using Sticky.Utils.Services;

    [RequireComponent(typeof(Collider2D))]
    public class ObjectiveTimeExtender : MonoBehaviour
    {
        [SerializeField]
        private float timeAmount = 10f;

        protected void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                CurrentObjectiveService currentObjectiveService = GlobalServiceLocator.Instance.Get<CurrentObjectiveService>();

                if (currentObjectiveService.CurrentObjective is ITimeLimitObjective)
                {
                    ((ITimeLimitObjective)currentObjectiveService.CurrentObjective).ModifyTimeRemaining(this.timeAmount);
                }

                // The pickup is destroyed on any player contact, even when the objective has no
                // time limit.
                Destroy(this.gameObject);
            }
        }
    }
}
