namespace Sticky.Utils.Weave
{
	/// <summary>
	/// The value a rule gives, or the caller's default when the rule is not set.
	/// </summary>
	public class RuleValue<T>
	{
		public readonly T Value;

		public RuleValue(T value)
		{
			Value = value;
		}
	}
}
