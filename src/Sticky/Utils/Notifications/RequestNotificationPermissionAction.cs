using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;

namespace Sticky.Utils.Notifications
{
	/// <summary>
	/// Asks the phone for the permission to notify as its state is entered (the player said yes to
	/// the game's own prompt).
	/// </summary>
	public class RequestNotificationPermissionAction : Action
	{
		public override void OnActivate()
		{
			GlobalServiceLocator.Instance.Get<LocalNotificationService>().RequestNativePermission();
		}
	}
}
