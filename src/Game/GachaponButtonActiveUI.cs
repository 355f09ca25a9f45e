/*
 * Every frame sets the animator's active bool to whether the loot service says the player can pay,
 * so the button's look follows the player's funds.
 */
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
	public class GachaponButtonActiveUI : MonoBehaviour
	{
		[SerializeField]
		private Animator gachaponActiveAnimator;

		private GachaponLootService gachaponLootService;

		private int activeHash = Animator.StringToHash("active");

		protected void Awake()
		{
			gachaponLootService = GlobalServiceLocator.Instance.Get<GachaponLootService>();
		}

		protected void Update()
		{
			gachaponActiveAnimator.SetBool(activeHash, gachaponLootService.CanPay());
		}
	}
}
