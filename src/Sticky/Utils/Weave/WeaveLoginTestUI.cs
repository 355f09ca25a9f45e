/*
 * Holds Inspector-assigned references to a log pane, log-in and log-out buttons and a status text,
 * and defines no methods.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.Weave {
	public class WeaveLoginTestUI : MonoBehaviour {
		[SerializeField]
		private LogPane logPane = null;
		
		[SerializeField]
		private Button logInButton = null;

		[SerializeField]
		private Button logOutButton = null;

		[SerializeField]
		private Text statusText = null;
	}
}
