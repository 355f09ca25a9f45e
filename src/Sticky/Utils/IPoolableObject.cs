using System;

namespace Sticky.Utils
{
	/// <summary>
	/// An object that a PrefabObjectPool hands out and takes back: it raises ReturnToPoolHandler when it
	/// goes back to the pool.
	/// </summary>
	public interface IPoolableObject
	{
		bool IsInPool { get; }
		event Action<IPoolableObject> ReturnToPoolHandler;

		/// <summary>
		/// Makes a used object as new when it is handed out again.
		/// </summary>
		void Reset();
		void BecomeActive();
		void BecomeInactive();
		void ReturnToPool();
		void DestroyForever();
	}
}
