namespace Sticky.Utils.Flow
{
	/// <summary>
	/// A scoped service that only records whether it runs; subclasses do their work on Start and Stop.
	/// </summary>
	public class BasicScopedService : IScopedService
	{
		public bool IsRunning { get; private set; }

		public virtual void Start()
		{
			IsRunning = true;
		}

		public virtual void Stop()
		{
			IsRunning = false;
		}
	}
}
