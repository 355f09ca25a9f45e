/*
 * A seagull enemy that adds sound to the base enemy behaviour: an idle audio event on a fixed
 * interval and a death audio event when killed. Both are skipped while the off-screen component
 * reports the bird is off screen.
 */
namespace Game
{
	using Sticky.Utils;
	using Sticky.Utils.Services;
	using UnityEngine;

	public class Bird : Enemy
	{
		[SerializeField]
		private float timerForReplay = 1.5f;
		private SilenceWhenOffScreen silenceOffScreenComponent;
		private GlobalEvents globalEvents;
		private float timer;

		protected override void Start()
		{
			base.Start();
			globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
			silenceOffScreenComponent = GetComponent<SilenceWhenOffScreen>();
		}

		protected override void Update()
		{
			base.Update();
			timer += Time.deltaTime;
			// Once the timer passes timerForReplay (1.5 s by default), it resets to 0 whether or
			// not the sound played, so an off-screen bird waits a full interval after coming back
			// into view.
			if (timer > timerForReplay) {
				if (!silenceOffScreenComponent.IsOffScreen) {
					globalEvents.Invoke(new UIAudioEvent("SEAGULL_IDLE"));
				}
				timer = 0;
			}
		}

		public override void Kill(bool killedByPlayer = true, bool playHitEffect = true)
		{
			if (!silenceOffScreenComponent.IsOffScreen) {
				globalEvents.Invoke(new UIAudioEvent("SEAGULL_DEATH"));
			}
			base.Kill(killedByPlayer, playHitEffect);
		}
	}
}
