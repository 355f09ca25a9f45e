/*
 * Spawns a floating feedback object on the canvas each time the current objective's progress
 * changes, unless the objective's type is excluded.
 */
using UnityEngine;

using Sticky.Utils;
using Sticky.Utils.Services;

namespace Game
{
	public class InGameUIFeedback : MonoBehaviour
	{
		[SerializeField]
		private GameObject feedbackFloat;
		[SerializeField]
		private Canvas canvas;
		[SerializeField]
		private BaseObjective objective;
		[SerializeField, TypeDropdown(typeof(BaseObjective))]
		private string[] excludedObjectives;

		private int prevProgress;

		protected void Awake()
		{
			objective = GlobalServiceLocator.Instance.Get<CurrentObjectiveService>().CurrentObjective;
		}

		protected void Update()
		{
			// Compared with GetType().ToString(), which is the type's full name including its
			// namespace.
			if (excludedObjectives.Contains(objective.GetType().ToString()))
				return;

			// prevProgress starts at 0, so nothing spawns until progress first differs from 0.
			if (prevProgress != objective.Progress)
			{
				prevProgress = objective.Progress;
				var particle = Instantiate(feedbackFloat, canvas.gameObject.transform);
				particle.GetComponent<RectTransform>().localScale = Vector3.one;
				particle.GetComponent<ObjectiveReachUIFeedback>().Initialize(canvas.worldCamera);
			}
		}

	}
}
