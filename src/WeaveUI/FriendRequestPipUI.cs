using UnityEngine;

namespace WeaveUI
{
	/// <summary>
	/// Gets added build the add button on the Friends List UI and is used to inform the user of how many new requests he's got.
	/// </summary>
	public class FriendRequestPipUI : MonoBehaviour
	{
		[SerializeField] GameObject fill; 

		protected void Awake()
		{
			fill.SetActive(false);
		}

		/// <summary>
		/// Shows the fill while a request is pending and hides it otherwise.
		/// </summary>
		public void SetPipSelected(bool pipSelected)
		{
			fill.SetActive(pipSelected);
		}
	}
}
