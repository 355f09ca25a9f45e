using UnityEngine;

namespace Sticky.Utils.Platforms {
	/// <summary>
	/// Eight platform identifiers; iOS comes first and is therefore the default.
	/// </summary>
	public enum Platform {
		iOS, Android, AppleTV, Windows, Mac, Editor, Mobile, Standalone
	}
}
