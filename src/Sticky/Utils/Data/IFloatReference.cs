using UnityEngine;

namespace Sticky.Utils.Data {
	/// <summary>
	/// Supplies a float value through a read-only property.
	/// </summary>
	public interface IFloatReference {
		float Value { get; }
	}
}
