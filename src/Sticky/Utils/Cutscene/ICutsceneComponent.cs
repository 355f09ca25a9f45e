using UnityEngine;

namespace Sticky.Utils.Cutscene {
	/// <summary>
	/// Any cutscene part that can be told to disable itself.
	/// </summary>
	public interface ICutsceneComponent {
		void Disable ();
	}
}
