namespace Sticky.Utils.Objectives {
	/// <summary>
	/// What an objective asks for; an IObjectiveScheduler picks the next ones from these.
	/// </summary>
	public class ObjectiveSpecification {
	}
}
