namespace Sticky.Utils.Animations {
	/// <summary>
	/// Five easing choices, with none first and so the zero default.
	/// </summary>
	public enum EasingType {
		none, easeIn, easeOut, easeInOut, easeInOutMild
	}
}
