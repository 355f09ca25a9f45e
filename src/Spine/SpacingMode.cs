/*
 * Offers three spacing modes: Length, Fixed or Percent, with Length as the default.
 */
namespace Spine {
	public enum SpacingMode {
		Length, Fixed, Percent
	}
}
