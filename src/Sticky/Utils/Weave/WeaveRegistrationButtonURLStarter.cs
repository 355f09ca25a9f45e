/*
 * Unity component that wires a Unity Button, a StickyButton, or both to open the registration URL
 * from the Weave configuration. Awake looks up the configuration and subscribes OnEvent, and
 * OnEvent opens the URL.
 */
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.Weave
{
	public class WeaveRegistrationButtonURLStarter : MonoBehaviour
	{
		[SerializeField]
		private UIElement buttonElement;

		[SerializeField]
		private Button button;

		[SerializeField]
		private string buttonID = string.Empty;

		private WeaveConfigurationData weaveConfigurationData;

		private void Awake()
		{
			weaveConfigurationData = GlobalServiceLocator.Instance.Get<WeaveConfigurationData>();

			if ( button != null )
			{
				button.onClick.AddListener( OnEvent );
			}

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
			// The URL is read from the configuration at click time, so any later change to it
			// takes effect on the next click.
			Application.OpenURL( weaveConfigurationData.WeaveRegistrationURL );
		}
	}
}
