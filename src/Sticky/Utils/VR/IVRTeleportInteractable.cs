/*
 * Declares a teleport target that can be hovered, confirmed and checked for availability.
 */
namespace Sticky.Utils.VR
{
	public interface IVRTeleportInteractable
	{
		void Hover ();
		void TeleportConfirmed ();
		bool CanInteract ();
	}
}
