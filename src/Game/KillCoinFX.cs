/*
 * Emits one particle per coin and credits each particle to the inventory as a coin when it
 * disappears. Once all particles are gone, it destroys itself two seconds later.
 */
namespace Game
{
	public class KillCoinFX : UnityEngine.MonoBehaviour
	{
		[UnityEngine.Serialization.FormerlySerializedAs("particleSystem")]
		[UnityEngine.SerializeField]
		private UnityEngine.ParticleSystem particleFXSystem;

		private bool hasBeenStarted = false;
		private int coinsToProcess = 0;
		private bool isBeingDestroyed = false;
		
		public void SpawnCoinFX(int coins)
		{
			this.hasBeenStarted = true;
            this.coinsToProcess = coins;

            this.particleFXSystem.Emit(coins);
		}

		protected void Update()
		{
			// With 10 coins emitted and 7 particles alive, 3 coins are added and coinsToProcess
			// drops to 7.
			int particlesRemoved = this.coinsToProcess - this.particleFXSystem.particleCount;
			if (particlesRemoved > 0)
			{
				this.coinsToProcess -= particlesRemoved;

				InventoryService inventoryService = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<InventoryService>();
				inventoryService.AttemptAddItemQuantity(
					"coin",
					particlesRemoved,
					new Sticky.Utils.Weave.ItemGainData("KILL"));
			}

			if (!this.isBeingDestroyed
				&& this.hasBeenStarted
				&& this.particleFXSystem.particleCount == 0)
			{
				// The flag keeps later frames from starting another destroy coroutine.
				this.isBeingDestroyed = true;
				this.StartCoroutine(this.DelayedDestroy(2.0f));
			}
		}

		private System.Collections.IEnumerator DelayedDestroy(float delay)
		{
			yield return new UnityEngine.WaitForSeconds(delay);

			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
