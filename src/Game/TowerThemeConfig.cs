using System;
using UnityEngine;

namespace Game {
	/// <summary>
	/// The sprites of one tower theme.
	/// </summary>
	[Serializable]
	public class TowerThemeConfig {
		public TowerTheme TowerTheme;
		public Sprite PrincessWindow;
		public Sprite PrincessBalustrade;
	}
}
