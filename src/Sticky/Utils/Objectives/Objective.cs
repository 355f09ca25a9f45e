namespace Sticky.Utils.Objectives {
	/// <summary>
	/// One tracked objective of an IObjectiveCollection, made from an ObjectiveSpecification.
	/// </summary>
	public class Objective {
	}
}
