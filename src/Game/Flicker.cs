/*
 * Blinks all child renderers on and off at a fixed interval for a set duration, then leaves them
 * visible. StartDelayedFlicker holds the countdown with a lock that a coroutine releases after the
 * delay.
 */
namespace Game
{
	public class Flicker : UnityEngine.MonoBehaviour
	{
		private UnityEngine.Renderer[] renderers;
		private float intervalTimer = -1;
		private float intervalDuration;
		private float durationTimer = -1;
		private bool renderersOn = true;
		private bool flickering = false;
		private bool locked = false;

		protected void Awake()
		{
			// Renderers are gathered once, so children added later are not flickered.
			this.renderers = this.GetComponentsInChildren<UnityEngine.Renderer>();
		}
		
		protected void Update()
		{
			if (!this.flickering
				|| this.locked)
			{
				return;
			}
			
			this.durationTimer -= UnityEngine.Time.deltaTime;
			if (this.durationTimer <= 0.0f)
			{
				this.StopFlicker();
				return;
			}

			this.intervalTimer -= UnityEngine.Time.deltaTime;
			if (this.intervalTimer <= 0.0f)
			{
				this.ToggleRenderers(!this.renderersOn);
				// Adding the interval rather than resetting the timer keeps the overshoot, so
				// toggles stay on the interval grid; 2 s at 0.15 s gives about 13 toggles.
				this.intervalTimer += this.intervalDuration;
			}
		}

		private void ToggleRenderers(bool active)
		{
			this.renderersOn = active;
			foreach(UnityEngine.Renderer renderer in this.renderers)
			{
				renderer.enabled = active;
			}
		}

		private System.Collections.IEnumerator Unlock(float delay)
		{
			yield return new UnityEngine.WaitForSeconds(delay);

			this.locked = false;
		}

		public void StartFlicker(float duration = 2.0f, float interval = .15f)
		{
			this.intervalDuration = this.intervalTimer = interval;
			this.durationTimer = duration;
			this.ToggleRenderers(active: true);

			this.flickering = true;
		}

		public void StopFlicker()
		{
			this.ToggleRenderers(active: true);
			this.flickering = false;
			this.locked = false;
		}

		public void StartDelayedFlicker(float delay, float duration = 2.0f, float interval = .15f)
		{
			// While locked, Update returns early, so neither timer runs until Unlock fires; the
			// renderers stay on during the delay.
			this.locked = true;

			this.StartCoroutine(this.Unlock(delay));
			this.StartFlicker(duration, interval);
		}
	}
}
