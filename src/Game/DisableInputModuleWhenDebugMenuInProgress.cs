/*
 * A component with fields for an event system and the debug menu service. Its Awake and Update
 * bodies are empty, so attaching it does no work.
 */
namespace Game {
	using Sticky.Utils.DebugMenu;
	using Sticky.Utils.Services;
	using Logger = Sticky.Utils.Logger;
	using Sticky.Utils.Weave;
	using UnityEngine.EventSystems;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using UnityEngine.UI;

	public class DisableInputModuleWhenDebugMenuInProgress : MonoBehaviour {
		private EventSystem eventSystem;
		private DebugMenuService debugMenuService;

		protected void Awake() {}

		protected void Update() {}
	}

}
