using UnityEngine;

namespace Game {
	/// <summary>
	/// A place in a chunk where something may spawn; a forced one always spawns and never counts against
	/// the layer's limit.
	/// </summary>
	public class Spawner : MonoBehaviour {
		[SerializeField] protected bool forceSpawn;

		public bool ForceSpawn {
			get { return forceSpawn; }
		}
	}
}
