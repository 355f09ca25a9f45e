namespace Sticky.Utils.CustomButtonNavigation {
	/// <summary>
	/// Two navigation directions, UP and DOWN, with UP as the default.
	/// </summary>
	public enum NaviationDirection {
		UP, DOWN
	}
}
