/*
 * Builds the interface sound service from four locator services; its constructor subscribes it to
 * global events straight away.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Settings;

namespace Sticky.Utils.Audio
{
	public class UIAudioServiceFactory : IServiceFactory<UIAudioService>
	{
		public UIAudioService Construct(IServiceLocator serviceLocator)
		{
			return new UIAudioService(serviceLocator.Get<AudioService>(), serviceLocator.Get<GlobalEvents>(), serviceLocator.Get<AudioSettingsService>(), serviceLocator.Get<UIAudioLibrary>());
		}
	}
}
