/*
 * A player boost that raises the cupid audio event on start. On end, it runs the base cleanup,
 * spawns the end particle prefab at its position once and destroys itself.
 */
namespace Game
{
	public class CupidBoostEffect
		: BoostEffect
	{
		[UnityEngine.SerializeField]
		protected UnityEngine.GameObject cupidEndParticleFXSystem;

		private UnityEngine.GameObject cupidEndGameObject;
		public override void Initialize(
			Player player,
			float duration)
		{
			base.Initialize(
				player,
				duration);

			Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<Sticky.Utils.GlobalEvents>().Invoke(new Sticky.Utils.UIAudioEvent("BOOST_CUPID_ACTIVE"));
		}

		public override void EndBoost()
		{
			base.EndBoost();

			// The null check keeps a repeated EndBoost from spawning a second end effect.
			if (this.cupidEndGameObject == null)
			{
				this.cupidEndGameObject =
					 UnityEngine.Object.Instantiate(
						this.cupidEndParticleFXSystem,
						this.transform.position,
						UnityEngine.Quaternion.identity);
			}

			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
