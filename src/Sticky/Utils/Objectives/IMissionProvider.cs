using System;

namespace Sticky.Utils.Objectives {
	/// <summary>
	/// Exposes the current mission identifier and a mission-selected event that carries two
	/// strings.
	/// </summary>
	public interface IMissionProvider {
		string CurrentMissionIdentifier { get; }

		event Action<string, string> OnMissionSelected;
	}
}
