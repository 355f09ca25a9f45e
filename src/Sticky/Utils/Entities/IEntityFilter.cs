using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sticky.Utils.Entities
{
	/// <summary>
	/// An enumerable, disposable set of entities that raises events when entities are added or
	/// removed.
	/// </summary>
	public interface IEntityFilter : IEnumerable<IEntity>, IDisposable {
		event Action<IEntity> OnEntityAdded;
		event Action<IEntity> OnEntityRemoved;
	}
}
