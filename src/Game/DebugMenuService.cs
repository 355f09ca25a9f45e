/*
 * A game-level debug menu service that adds nothing of its own; all of its behaviour comes from
 * DebugMenuBaseGUIService.
 */
namespace Game {
	using Sticky.Utils.DebugMenu;
	using Logger = Sticky.Utils.Logger;
	using Sticky.Utils.Services;
	using Sticky.Utils;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using UnityEngine.UI;
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class DebugMenuService : DebugMenuBaseGUIService {

	}
}
