using Sticky.Utils.Services;

namespace Sticky.Utils.Flow
{
		/// <summary>
		/// A service that can be started and stopped and reports whether it is running.
		/// </summary>
		public interface IScopedService : IService {
				bool IsRunning { get; }
				void Start();
				void Stop();
		}
}
