/*
 * Shows a goal-reached banner after a delay. Awake caches the current objective and the objective
 * configs and hides the UI; Initialize then waits, reveals the UI, fills the completion text and
 * fades in a dark overlay.
 */
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class GoalReachedScreen : MonoBehaviour
	{
		[SerializeField]
		GameObject UIRoot;
		[SerializeField]
		UIElement goalReachedElement;
		[SerializeField] Image darkOverlay;

		BaseObjective objective;
		ConfigDataObjectives configObjective;
		
		UIElementTextSetting goalReachedText { get{ return goalReachedElement.Get<UIElementTextSetting>(); } }

		#region MonoBehaviour
		protected void Awake()
		{
			objective = GlobalServiceLocator.Instance.Get<CurrentObjectiveService>().CurrentObjective;
			configObjective = GlobalServiceLocator.Instance.Get<ConfigDataObjectives>();
			UIRoot.SetActive(false);
		}
		#endregion
		
		#region Public Methods
		/// <summary>
		/// Must be called after Awake, since the text uses the objective cached there.
		/// </summary>
		public void Initialize(float timeToWait)
		{
			StartCoroutine(WaitThenAnimate(timeToWait));
		}
		#endregion

		IEnumerator WaitThenAnimate(float timeToWait)
		{
			yield return new WaitForSeconds(timeToWait);
			UIRoot.SetActive(true);
			SetUpAttainText();
			StartCoroutine(DimGradually());
		}

		void SetUpAttainText () {

			// A tournament exists only when the objective has one; in that case its objective's
			// config fills the text with the tournament's metadata.
			var tournament = (objective != null) ? objective.AssociatedTournament : null;

			if (this.objective != null && tournament != null)
			{
				goalReachedText.SetData(configObjective.GetConfig(tournament.GetObjective()).GetUpdatedComplete(tournament.MetaData));
			}
			else
			{
				// No tournament: the default config is filled from an empty DataContainer.
				goalReachedText.SetData(
					configObjective.GetDefaultConfig().GetUpdatedComplete((tournament == null) ? new DataContainer() : tournament.MetaData)
				);
			}
		}

		IEnumerator DimGradually () {

			float updateTime = 0.015f;
			float timeToPerform = 0.2f;
			// The overlay's alpha from the inspector is read as the target before it is reset to
			// 0.
			var goalAlpha = darkOverlay.color.a;
			float coroutineTime = 0;
			// Example: 0.2 / 0.015 ≈ 13.3, so a target alpha of 0.6 gives an increment of about
			// 0.045. The loop below makes 14 passes, one every 0.015 s.
			var increment = goalAlpha / (timeToPerform / updateTime);

			ImageExtensions.SetAlpha(darkOverlay, 0f);
			while (coroutineTime < timeToPerform) {

				ImageExtensions.SetAlpha(darkOverlay, (darkOverlay.color.a + increment));
				coroutineTime += updateTime;
				yield return new WaitForSeconds(updateTime);
			}
		}
		
	}
}
