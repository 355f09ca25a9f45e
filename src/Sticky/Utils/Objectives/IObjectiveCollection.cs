using System;
using System.Collections.Generic;

namespace Sticky.Utils.Objectives {
	/// <summary>
	/// Holds the current objectives and their scheduler. It raises events when objectives are
	/// created, progress (with a float), complete or are claimed, and its tracking can be stopped,
	/// resumed or force reset.
	/// </summary>
	public interface IObjectiveCollection {
		IEnumerable<Objective> CurrentObjectives { get; }

		IObjectiveScheduler CurrentScheduler { get; }

		event Action<Objective> ObjectiveCompletedEvent;
		event Action<Objective> ObjectiveClaimedEvent;
		event Action<Objective> ObjectiveCreatedEvent;
		event Action<Objective, float> ObjectiveProgressEvent;

		void ForceReset ();

		void StopTracking();

		void ResumeTracking();
	}
}
