using UnityEngine;

namespace Game
{
	/// <summary>
	/// The effect a boost puts on the player for its duration; EndBoost takes it off.
	/// </summary>
	public class BoostEffect : MonoBehaviour
	{
		protected Player player;
		protected float duration;

		public virtual void Initialize(Player player, float duration)
		{
			this.player = player;
			this.duration = duration;
		}

		public virtual void EndBoost()
		{
			this.player = null;
		}
	}
}
