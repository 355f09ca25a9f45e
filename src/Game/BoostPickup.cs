using System;
using Sticky.Utils;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A pooled boost in the tower; the player picks it up by touching it, which activates its boost.
	/// </summary>
	public class BoostPickup : MonoBehaviour, IPoolableObject
	{
		[SerializeField]
		private BoostType boostType;

		private bool isInPool = true;

		public event Action<IPoolableObject> ReturnToPoolHandler = delegate { };

		public BoostType BoostType
		{
			get { return boostType; }
		}

		public bool IsInPool
		{
			get { return isInPool; }
		}

		/// <summary>
		/// Leaves the pool's active objects; the player destroys the picked-up object.
		/// </summary>
		public void Pickup()
		{
			ReturnToPool();
		}

		public void Reset()
		{
		}

		public void BecomeActive()
		{
			isInPool = false;
			gameObject.SetActive(true);
		}

		public void BecomeInactive()
		{
			isInPool = true;
			gameObject.SetActive(false);
		}

		public void ReturnToPool()
		{
			ReturnToPoolHandler(this);
		}

		public void DestroyForever()
		{
			Destroy(gameObject);
		}
	}
}
