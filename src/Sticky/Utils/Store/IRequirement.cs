namespace Sticky.Utils.Store
{
	/// <summary>
	/// A condition to meet; each kind of requirement has its IRequirementChecker.
	/// </summary>
	public interface IRequirement
	{
	}
}
