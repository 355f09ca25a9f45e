using UnityEngine;

namespace Game {
	/// <summary>
	/// A piece of the tower's background of one theme, between its bottom and top connectors.
	/// </summary>
	public class TowerSprite : MonoBehaviour {
		[SerializeField] TowerTheme towerTheme;
		[SerializeField] Transform topConnector;
		[SerializeField] Transform bottomConnector;

		public TowerTheme TowerTheme {
			get { return towerTheme; }
		}

		public Transform TopConnector {
			get { return topConnector; }
		}

		public Transform BottomConnector {
			get { return bottomConnector; }
		}
	}
}
