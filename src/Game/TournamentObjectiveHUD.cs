/*
 * Shows the current objective's tournament description in a HUD text, then plays it out and
 * removes itself. Awake reads the objective and builds the text from that tournament's objective
 * config, or from the default config. It then starts a coroutine that waits idleTime, clears the
 * animator's show flag, waits moveOutDestroyDelay and destroys the GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// MonoBehaviour reponsible for linking objective descriptions to the UI.
    /// </summary>
    public class TournamentObjectiveHUD : MonoBehaviour
    {
        [SerializeField]
        private UIElement tourneyText = null;

        [SerializeField]
        private Animator animator = null;


        private UIElementTextSetting tourneyTextSettings { get { return tourneyText.Get<UIElementTextSetting>(); } }

        private BaseObjective objective;
        // Reference to Local config for generating tournament objective strings
        private ConfigDataObjectives configObjective;

        [SerializeField]
        private float idleTime = 2.0f;

        [SerializeField]
        private float moveOutDestroyDelay = 0.5f;

        protected void Awake()
        {
            objective = GlobalServiceLocator.Instance.Get<CurrentObjectiveService>().CurrentObjective;
            configObjective = GlobalServiceLocator.Instance.Get<ConfigDataObjectives>();

            Tournament tournament = objective != null ? objective.AssociatedTournament : null;
            if (objective != null && tournament != null)
            {
                tourneyTextSettings.SetData(configObjective.GetConfig(TournamentExtensions.GetObjective(tournament)).GetUpdatedDescription(tournament.MetaData));
            }
            // default
            else
            {
                // Reached when there is no objective or the objective has no tournament. The
                // default config then formats the description, with a new empty DataContainer
                // passed as metadata when the tournament is null.
                tourneyTextSettings.SetData(configObjective.GetDefaultConfig().GetUpdatedDescription(tournament == null ? new Sticky.Utils.Data.DataContainer() : tournament.MetaData));
            }

            StartCoroutine(IdleMoveOutDestroy());
        }

        private IEnumerator IdleMoveOutDestroy()
        {
            // With the default values, the text shows for 2 seconds, the move-out gets 0.5
            // seconds, and the object is destroyed about 2.5 seconds after Awake.
            yield return new WaitForSeconds(idleTime);

            animator.SetBool("show", false);

            yield return new WaitForSeconds(moveOutDestroyDelay);

            GameObject.Destroy(gameObject);
        }
    }
}
