using UnityEngine;

namespace Game
{
	/// <summary>
	/// The effect a boost puts on the player, or on an enemy, for its duration; EndBoost takes it off,
	/// starts its end particles and destroys the effect's object.
	/// </summary>
	public class BoostEffect : MonoBehaviour
	{
		[SerializeField]
		protected ParticleSystem boostParticleSystem;

		[SerializeField]
		private GameObject endParticlesPrefab;

		protected Player player;
		protected Enemy enemy;
		protected float duration;

		public virtual void Initialize(Player player, float duration)
		{
			this.player = player;
			this.duration = duration;
		}

		public virtual void Initialize(Enemy enemy, float duration)
		{
			this.enemy = enemy;
			this.duration = duration;
		}

		public virtual void EndBoost()
		{
			StartEndParticles();
			this.player = null;
			this.enemy = null;
			Destroy(gameObject);
		}

		/// <summary>
		/// The end particles, if any, play where the effect is.
		/// </summary>
		protected virtual void StartEndParticles()
		{
			if (endParticlesPrefab != null)
			{
				Instantiate(endParticlesPrefab, transform.position, Quaternion.identity);
			}
		}
	}
}
