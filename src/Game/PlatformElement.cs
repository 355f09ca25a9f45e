using UnityEngine;

namespace Game {
	/// <summary>
	/// A platform of a chunk; platforms at about the same height make a PlatformLayer.
	/// </summary>
	public class PlatformElement : MonoBehaviour {
	}
}
