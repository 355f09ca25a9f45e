/*
 * A player boost that raises the coin-multiplier audio event when initialized and destroys its own
 * GameObject after the base boost ends.
 */
namespace Game
{
	public class CoinMultiplierEffect
		: BoostEffect
	{
		private UnityEngine.GameObject cupidEndGameObject;
		public override void Initialize( Player player,
										 float duration)
		{
			base.Initialize(
				player,
				duration);

			Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<Sticky.Utils.GlobalEvents>().Invoke(new Sticky.Utils.UIAudioEvent("BOOST_COIN_MULTIPLIER_ACTIVE"));
		}

		public override void EndBoost()
		{
			base.EndBoost();
			
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
