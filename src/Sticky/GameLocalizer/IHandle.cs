using UnityEngine;

namespace Sticky.GameLocalizer {
	/// <summary>
	/// A handle that reports its validity and error state, and can have an error recorded on it.
	/// </summary>
	public interface IHandle {
		bool isValid { get; }
		bool hasError { get; }
		string error { get; }
		void SetError (string error);
	}

}
