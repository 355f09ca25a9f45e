namespace Sticky.Utils.RuntimePermissions
{
	/// <summary>
	/// Permission kinds; NONE is -1, so the zero default is LOCATION and CAMERA is 1.
	/// </summary>
	public enum MultiPlatformPermissions
	{
		NONE = -1,
		LOCATION = 0,
		CAMERA
	}
}
