using UnityEngine;

namespace Sticky.Utils {
	/// <summary>
	/// Reports through IsValid whether the implementer is valid.
	/// </summary>
	public interface IValidator {
		bool IsValid{ get; }
	}

}
