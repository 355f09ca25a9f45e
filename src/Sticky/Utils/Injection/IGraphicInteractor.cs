using UnityEngine;

namespace Sticky.Utils.Injection {
	/// <summary>
	/// Receives a GameObject that is registered as its graphic.
	/// </summary>
	public interface IGraphicInteractor {
		void RegisterGraphic (GameObject graphic);
	}
}
