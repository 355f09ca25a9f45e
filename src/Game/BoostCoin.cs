namespace Game
{
	/// <summary>
	/// A coin sprayed by a boost, made for the moment rather than taken from a pool: it can be picked up
	/// once its pickup delay has passed, and is gone when its time is up or its glide has ended.
	/// </summary>
	public class BoostCoin : Coin
	{
		private float pickupDelay;
		private float timeLeft;
		private bool pickedUp;

		public void Initialize(float pickupDelay, float duration)
		{
			this.pickupDelay = pickupDelay;
			this.timeLeft = duration;
			this.pickupCollider.enabled = false;
		}

		protected override void Update()
		{
			base.Update();
			if (this.pickedUp) return;

			this.pickupDelay -= UnityEngine.Time.deltaTime;
			this.pickupCollider.enabled = this.pickupDelay <= 0.0f;
			this.timeLeft -= UnityEngine.Time.deltaTime;
			if (this.timeLeft <= 0.0f)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}

		public override void PickUp()
		{
			this.pickedUp = true;
			base.PickUp();
		}

		protected override void OnEnd()
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
