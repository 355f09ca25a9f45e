namespace Sticky.Utils.CombatInfo {
	/// <summary>
	/// What one hit carries through its charge, hit and apply stages. Declared inside the namespace of
	/// the same name, so IHittable finds the type first.
	/// </summary>
	public class CombatInfo {
	}
}
