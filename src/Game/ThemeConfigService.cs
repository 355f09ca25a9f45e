using System.Collections.Generic;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game {
	/// <summary>
	/// The tower's themes, loaded from Resources.
	/// </summary>
	public class ThemeConfigService : ScriptableObject, IService {
		[SerializeField] List<TowerThemeConfig> themes = new List<TowerThemeConfig>();

		/// <summary>
		/// The config of this theme; null when none is configured.
		/// </summary>
		public TowerThemeConfig GetTheme(TowerTheme theme) {
			return themes.Find(t => t.TowerTheme == theme);
		}
	}
}
