/*
 * Holds string constants naming popups, onboarding steps and loading states, with no state or
 * methods; values mix PascalCase and upper snake case, so copy each value exactly rather than
 * inferring it from the constant's name.
 */
using UnityEngine;

namespace Sticky.Utils.Flow {
	/// <summary>
	/// Being const, each value is copied into code compiled against it, so changing one needs that
	/// code rebuilt too.
	/// </summary>
	public class Popups {		
		public const string NONE                   = "None";
		public const string ITEM_PURCHASED         = "ItemPurchased";
		public const string SETTINGS_POPUP         = "SettingsPopup";
		public const string STORE_POPUP            = "StorePopup";
        /// <summary>
        /// The value capitalises Down, unlike the constant name.
        /// </summary>
        public const string COUNTDOWN_POPUP        = "CountDownPopup";
        public const string PAUSE_POPUP            = "PausePopup";
        public const string CLAIM_REWARDS_POPUP	= "ClaimRewardsPopup";
		public const string LOADER_POPUP	        = "LoaderPopup";
		public const string JACKPOT_POPUP	        = "JACKPOT_POPUP";
		public const string COIN_MULTIPLIER_POPUP	= "COIN_MULTIPLIER_POPUP";
		public const string GACHAPON_POPUP       	= "GACHAPON_POPUP";
		public const string ONBOARDING_GUARD       = "OnboardingGuard";
		public const string ONBOARDING_SPIKE       = "OnboardingSpike";
		public const string ONBOARDING_LADY       = "OnboardingLady";
		public const string ONBOARDING_GACHAPON    = "OnboardingGachapon";
		public const string ONBOARDING_BOOST       = "OnboardingBoost";
		public const string ONBOARDING_TOURNAMENT_SLOT_UNLOCK       = "OnboardingTournamentSlotUnlock";
		public const string ONBOARDING_BOOST_PICKUP       = "OnboardingBoostPickup";
		public const string LEVEL_UP = "LEVEL_UP";
		public const string LEVEL_UP_FADER = "LEVEL_UP_FADER";
		public const string TRY_AGAIN_LATER = "TRY_AGAIN_LATER";
		public const string GO_ONLINE = "GO_ONLINE";
		public const string COUPON_REWARD_POPUP = "COUPON_REWARD_POPUP";
		public const string ACHIEVEMENT_REWARD_POPUP = "ACHIEVEMENT_REWARD_POPUP";
		public const string TOURNAMENT_REWARD_POPUP = "TOURNAMENT_REWARD_POPUP";
		/// <summary>
		/// The value carries an ITEM_ prefix the constant name lacks.
		/// </summary>
		public const string REWARD_POPUP = "ITEM_REWARD_POPUP";
		public const string TOURNAMENT_COMPLETED_POPUP = "TOURNAMENT_COMPLETED_POPUP";
		public const string WEAVE_LOGIN = "WEAVE_LOGIN";
		/// <summary>
		/// LOADING and LOADER_POPUP are distinct strings.
		/// </summary>
		public const string LOADING = "LOADING";

	}


}//END of namespace
