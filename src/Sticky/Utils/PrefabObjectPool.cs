using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// Copies of a prefab kept for reuse under the callback service's GameObject, which outlives scenes. It
	/// hands out the object returned last before any other, and makes new copies only when none is left,
	/// growAmount at a time if it may grow.
	/// </summary>
	public class PrefabObjectPool<T> where T : Component, IPoolableObject
	{
		private readonly GameObject prefab;
		private readonly Transform holder;
		private readonly int growAmount;
		private readonly bool canGrow;
		private readonly Stack<T> pooled = new Stack<T>();
		private readonly List<T> active = new List<T>();

		public PrefabObjectPool(string prefabPath, UnityCallbackService holder, int growAmount, bool canGrow)
			: this(Resources.Load<GameObject>(prefabPath), holder, growAmount, canGrow)
		{
		}

		public PrefabObjectPool(GameObject prefab, UnityCallbackService holder, int growAmount, bool canGrow)
		{
			this.prefab = prefab;
			this.holder = holder.transform;
			this.growAmount = growAmount;
			this.canGrow = canGrow;
		}

		public void FillPool(int amount)
		{
			for (int i = 0; i < amount; i++)
			{
				T poolable = Object.Instantiate(prefab, holder).GetComponent<T>();
				poolable.ReturnToPoolHandler += OnReturnedToPool;
				poolable.BecomeInactive();
				pooled.Push(poolable);
			}
		}

		/// <summary>
		/// Null when the pool is empty and may not grow.
		/// </summary>
		public T GetPoolableObject()
		{
			// An object destroyed while out of the pool (a picked-up boost) is not handed out again.
			while (pooled.Count > 0 && pooled.Peek() == null)
			{
				pooled.Pop();
			}
			if (pooled.Count == 0 && canGrow)
			{
				FillPool(growAmount);
			}
			if (pooled.Count == 0)
			{
				return null;
			}
			T poolable = pooled.Pop();
			active.Add(poolable);
			poolable.Reset();
			poolable.BecomeActive();
			return poolable;
		}

		public void DeactivateAllActiveObjects()
		{
			foreach (T poolable in active.ToArray())
			{
				poolable.ReturnToPool();
			}
		}

		private void OnReturnedToPool(IPoolableObject poolable)
		{
			if (active.Remove((T)poolable))
			{
				pooled.Push((T)poolable);
			}
		}
	}
}
