using System.Collections.Generic;
using UnityEngine;

namespace Game {
	/// <summary>
	/// The platforms of a chunk at about one height and the elements placed on them.
	/// </summary>
	public class PlatformLayer {
		public List<PlatformElement> Platforms = new List<PlatformElement>();
		public List<IPositionWithPlatform> PositionedElements = new List<IPositionWithPlatform>();

		public float AverageLocalPlatformY {
			get { return Average(p => p.transform.localPosition.y); }
		}

		public float AverageWorldPlatformY {
			get { return Average(p => p.transform.position.y); }
		}

		/// <summary>
		/// Moves the layer's platforms and elements together so the platforms stand at this local height
		/// above the chunk's start offset.
		/// </summary>
		public void MoveTo(float localY, float distanceBetweenPlatforms, float startOffset) {
			float shift = localY + startOffset - AverageLocalPlatformY;
			foreach (PlatformElement platform in Platforms) {
				platform.transform.localPosition += new Vector3(0f, shift, 0f);
			}
			foreach (IPositionWithPlatform element in PositionedElements) {
				element.transform.localPosition += new Vector3(0f, shift, 0f);
			}
		}

		public void SetTheme(TowerTheme theme, ThemeConfigService themeConfigService) {
			foreach (IPositionWithPlatform element in PositionedElements) {
				LadySpawner ladySpawner = element as LadySpawner;
				if (ladySpawner != null) {
					ladySpawner.SetTheme(theme, themeConfigService);
				}
			}
		}

		public void SetKissesGivenByLadies(int kissesGiven) {
			foreach (IPositionWithPlatform element in PositionedElements) {
				LadySpawner ladySpawner = element as LadySpawner;
				if (ladySpawner != null) {
					ladySpawner.SetKissesGiven(kissesGiven);
				}
			}
		}

		private float Average(System.Func<PlatformElement, float> y) {
			float sum = 0f;
			foreach (PlatformElement platform in Platforms) {
				sum += y(platform);
			}
			return Platforms.Count == 0 ? 0f : sum / Platforms.Count;
		}
	}
}
