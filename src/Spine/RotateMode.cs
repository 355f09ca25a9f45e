/*
 * Offers three rotation modes: Tangent, Chain and ChainScale, with Tangent as the default.
 */
namespace Spine {
	public enum RotateMode {
		Tangent, Chain, ChainScale
	}
}
