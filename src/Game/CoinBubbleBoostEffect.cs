/*
 * A boost attached to an enemy that, when that enemy dies, scatters a rule-defined number of coin
 * prefabs with random physics impulses. Initialize subscribes to EnemyDiedEvent and EndBoost
 * unsubscribes, so coins spawn only while the boost is active.
 */
namespace Game
{
	public class CoinBubbleBoostEffect : BoostEffect
	{
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject coinPrefab;

		[UnityEngine.SerializeField]
		private float minForce;

		[UnityEngine.SerializeField]
		private float maxForce;

		[UnityEngine.SerializeField]
		private float playerForceWeight;

		private Sticky.Utils.Weave.RuleService ruleService;


		public override void Initialize(
			Enemy enemy,
			float duration)
		{
			base.Initialize(
				enemy,
				duration);

			this.ruleService = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<Sticky.Utils.Weave.RuleService>();

			enemy.EnemyDiedEvent += this.OnEnemyDiedEvent;
		}

		private void OnEnemyDiedEvent()
		{
			// The fade-out time comes from the boostCoinFadeOutTime rule, 15 seconds by default,
			// and is passed to each spawned BoostCoin.
			this.SpawnBoostCoins(this.ruleService.GetFloatRule("boostCoinFadeOutTime", 15.0f).Value);
		}

		public override void EndBoost()
		{
			if (this.enemy != null)
			{
				this.enemy.EnemyDiedEvent -= this.OnEnemyDiedEvent;
			}

			base.EndBoost();
		}

		private void SpawnBoostCoins(float duration)
		{
			int numberOfCoins = this.ruleService.GetIntRule("coinsDroppedByBubbleBoost", 15).Value;

			// An inverted force range spawns no coins at all.
			if (this.minForce > this.maxForce)
			{
				return;
			}

			for (int i = 0; i < numberOfCoins; ++i)
			{
				UnityEngine.Vector3 playerDir;
				UnityEngine.Vector2 playerForce = Player.PlayerInstance.Rigidbody.velocity;
				var playerDirTemp = transform.position + (UnityEngine.Vector3)playerForce;
				// The bias is the normalized sum of this object's position and the player's
				// velocity, scaled by playerForceWeight.
				playerDir = playerDirTemp.normalized * this.playerForceWeight;

				UnityEngine.GameObject coinInstance = UnityEngine.Object.Instantiate(
					this.coinPrefab,
					transform.position + new UnityEngine.Vector3(0, 1.0f, 0),
					UnityEngine.Quaternion.identity);

				// Random spread of ±0.5 horizontally and ±0.75 vertically is added to the bias,
				// then scaled by a strength drawn from minForce to maxForce.
				UnityEngine.Vector3 randomImpulseDir = new UnityEngine.Vector3(
					UnityEngine.Random.Range(-.5f, .5f),
					UnityEngine.Random.Range(-.75f, .75f),
					0.0f);

				UnityEngine.Rigidbody2D rb = coinInstance.GetComponent<UnityEngine.Rigidbody2D>();
				float strength = UnityEngine.Random.Range(this.minForce, this.maxForce);
				rb.AddForce((playerDir + randomImpulseDir) * strength);

				coinInstance.GetComponentInChildren<BoostCoin>().Initialize(
					0.25f,
					duration);
			}
		}

		protected override void StartEndParticles()
		{
			// Emission is stopped and live particles are cleared before the base end effect runs.
			var emission = this.boostParticleSystem.emission;
			emission.enabled = false;
			this.boostParticleSystem.Clear();

			base.StartEndParticles();
		}
	}
}
