using UnityEngine;

namespace Game
{
	/// <summary>
	/// A mark of the objective's progress on the HUD: it rises on its canvas and is gone after its lifetime.
	/// </summary>
	public class ObjectiveReachUIFeedback : MonoBehaviour
	{
		[SerializeField]
		private float lifetime = 1f;
		[SerializeField]
		private float riseSpeed = 100f;

		public void Initialize(Camera canvasCamera)
		{
			Destroy(gameObject, lifetime);
		}

		protected void Update()
		{
			transform.localPosition += Vector3.up * riseSpeed * Time.deltaTime;
		}
	}
}
