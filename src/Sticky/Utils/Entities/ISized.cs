using UnityEngine;

namespace Sticky.Utils.Entities
{
	/// <summary>
	/// Exposes a bounding box, plus a flag saying whether one exists.
	/// </summary>
	public interface ISized
	{
		bool HasBoundingBox { get; }

		Bounds BoundingBox{ get; }
	}
}
