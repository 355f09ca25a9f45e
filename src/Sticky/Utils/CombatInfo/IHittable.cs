namespace Sticky.Utils.CombatInfo {
	/// <summary>
	/// Receives the same CombatInfo at three calls: charge, hit commencement and hit application.
	/// </summary>
	public interface IHittable {
		void CommenceCharge(CombatInfo info);
		void CommenceHit(CombatInfo info);
		void ApplyHit(CombatInfo info);
	}

}
