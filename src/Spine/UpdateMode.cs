/*
 * A serializable two-value mode, Normal or Unscaled, with documentation warnings silenced.
 */
using System;

#pragma warning disable 1591

namespace Spine {
	[Serializable]
	public enum UpdateMode {
		Normal, Unscaled
	}
}
