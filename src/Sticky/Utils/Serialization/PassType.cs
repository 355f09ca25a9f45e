using UnityEngine;

namespace Sticky.Utils.Serialization {
	/// <summary>
	/// Filters by exposure: Any, Exposed or Unexposed, with Any as the default.
	/// </summary>
	public enum PassType {
		Any, Exposed, Unexposed
	}
}
