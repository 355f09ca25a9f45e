/*
 * Each LateUpdate, moves targetTransform to destinationTransform's world position, so the target
 * follows the destination after that frame's Update work.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class TourneyTimePositionUpdater : MonoBehaviour
	{

		[SerializeField]
		private RectTransform targetTransform;

		[SerializeField]
		private RectTransform destinationTransform;

		protected void LateUpdate()
		{
			targetTransform.position = destinationTransform.position;
		}
	}
}
