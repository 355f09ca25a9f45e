/*
 * Unity component that opens a configured URL when a button is clicked or submitted. Awake looks
 * up the Weave configuration and wires OnEvent to a Unity Button, a StickyButton, or both. OnEvent
 * picks the debug or release URL from the configuration's debug flag.
 */
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.Weave
{
	public class WeaveButtonURLStarter : MonoBehaviour
	{
		[SerializeField]
		private UIElement buttonElement;

		[SerializeField]
		private Button button;

		[SerializeField]
		private string buttonID = string.Empty;

		[SerializeField]
		protected SerializedString urlToOpenInDebugMode;
		[SerializeField]
		protected SerializedString urlToOpenInReleaseMode;

		private WeaveConfigurationData weaveConfigurationData;

		private void Awake()
		{
			weaveConfigurationData = GlobalServiceLocator.Instance.Get<WeaveConfigurationData>();

			if ( button != null )
			{
				button.onClick.AddListener( OnEvent );
			}

			// An empty buttonID falls through to the branch that passes null as the ID to Get.
			if ( buttonElement != null && !string.IsNullOrEmpty( buttonID ) )
			{
				buttonElement.Get<StickyButton>( buttonID ).SubscribeToSubmit( OnEvent );
			}
			else if ( buttonElement != null )
			{
				buttonElement.Get<StickyButton>( null ).SubscribeToSubmit( OnEvent );
			}
		}

		protected virtual void OnEvent()
		{
			// The debug flag is read on every click, not cached in Awake.
			if ( weaveConfigurationData.IsDebugMode )
			{
				Application.OpenURL( urlToOpenInDebugMode.value.Value );
			}
			else
			{
				Application.OpenURL( urlToOpenInReleaseMode.value.Value );
			}
		}
	}
}
