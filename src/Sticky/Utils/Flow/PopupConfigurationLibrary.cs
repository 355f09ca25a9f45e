using UnityEngine;

namespace Sticky.Utils.Flow
{
	/// <summary>
	/// The popups the game can show, loaded from its asset.
	/// </summary>
	public class PopupConfigurationLibrary : ScriptableObject, IPopupConfigurationLibrary
	{
		[SerializeField]
		private PopupConfiguration[] configuration;

		public IPopupConfiguration[] Configuration { get { return configuration; } }
	}
}
