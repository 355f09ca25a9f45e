/*
 * Interstitial ad button whose reward adds coins to the inventory, tagged with an "AD" gain
 * source.
 */
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Services;
using Sticky.Utils.Injection;
using Sticky.Utils.Weave;
using Sticky.Utils.Ads;

namespace Game
{
	public class GameShowInterstitialButton : ShowInterstitialButton
	{
		/// <summary>
		/// Passed as the default when reading the "coinsForAd" rule.
		/// </summary>
		public const int DEFAULT_COINS_FOR_AD = 50;

		InventoryService inventoryService;
		RuleService ruleService;

		#region MonoBehaviour
		protected override void Awake ()
		{
			base.Awake ();

			inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();
			ruleService = GlobalServiceLocator.Instance.Get<RuleService>();
		}
		#endregion

		#region ShowInterstitialButton implementation
		protected override void GrantReward ()
		{
			// The coin amount is the int rule's Value, so changing the rule changes the reward
			// without code changes.
			inventoryService.AttemptAddItemQuantity("coin", ruleService.GetIntRule("coinsForAd", DEFAULT_COINS_FOR_AD).Value, 
				new ItemGainData("AD"));
		}
		#endregion
	}
}
