#pragma warning disable 1591

namespace Spine {
	/// <summary>
	/// Member names are lower-case, so case-sensitive parsing must match exactly.
	/// </summary>
	public enum BlendMode { normal, additive, multiply, screen }
}
