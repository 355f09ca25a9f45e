using UnityEngine;

namespace Game {
	/// <summary>
	/// Something placed on a platform of a chunk, found by its position above the platform's layer.
	/// </summary>
	public interface IPositionWithPlatform {
		Transform transform { get; }
	}
}
