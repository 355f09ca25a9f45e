using UnityEngine;
using Sticky.Utils;

namespace Sticky.Utils.Settings
{
	/// <summary>
	/// Graphics quality presets plus CUSTOM, with LOW as the zero default.
	/// </summary>
	public enum GraphicsMode {
		LOW, MEDIUM, HIGH, CUSTOM
	}

}
