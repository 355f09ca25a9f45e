using System.Collections.Generic;

namespace Sticky.Utils.Objectives {
	/// <summary>
	/// Chooses the next objective specifications from the current objectives and the claimed IDs.
	/// It answers claims and completions with a bool, and looks up a specification by its unique
	/// identifier.
	/// </summary>
	public interface IObjectiveScheduler {
		List<ObjectiveSpecification> GetNextObjectives (List <Objective> currentObjectives, List<int> claimedIds);

		bool OnObjectiveClaimed(Objective claimedObjective);

		bool OnObjectiveCompleted(Objective completedObjective);

		void ForceReset();

		IEnumerable<ObjectiveSpecification> EnumerateAllSpecifications ();

		ObjectiveSpecification GetSpecificationForObjective (int uniqueIdentifier);
	}

}
