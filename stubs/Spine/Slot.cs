// Part of the stand-in for the Spine runtime: a slot of a skeleton; holds its colour, draws nothing.
using UnityEngine;

namespace Spine {
	public class Slot {
		private Color color = Color.white;

		public void SetColor (Color color) {
			this.color = color;
		}
	}
}
