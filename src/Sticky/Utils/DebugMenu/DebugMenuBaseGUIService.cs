using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.DebugMenu
{
	/// <summary>
	/// The base of a game's debug menu: a service on its own GameObject that the game derives from
	/// to add its own entries.
	/// </summary>
	public class DebugMenuBaseGUIService : MonoBehaviour, IService
	{
	}
}
