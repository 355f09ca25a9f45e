namespace Sticky.Utils.Flow
{
	/// <summary>
	/// Maps reference-type values, and HasMapping tells whether a source has a mapping.
	/// </summary>
	public interface IFilter<T> where T : class
	{
		T Map (T source);

		bool HasMapping (T source);
	}
}
