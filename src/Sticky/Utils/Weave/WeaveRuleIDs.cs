/*
 * Holds rule ID strings as public constants, grouped by feature: ads, gachapon, coins, platforms,
 * boosts and their upgrades, item pool weights, the score server, Weave features and tournaments.
 * GetAvailableTypes uses reflection to return every constant's string value, so any public const
 * string added here is listed automatically.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Sticky.Utils.Weave
{

	public class WeaveRuleIDs
    {
        /// <summary>
        /// Only the string values act as IDs, and constant names can differ from them, as with
        /// GACHAPON_FOURTH_PICK_WIN_CHANCE and EXTRA_EXTRA_COIN_BAG_AMOUNT, so search by value when
        /// tracing a rule.
        /// </summary>
        public const string AD_FREE_PERIOD_DURATION = "adFreePeriodDuration";
        public const string SESSION_AD_FREE_PERIOD_DURATION = "sessionAdFreePeriodDuration";
        public const string AD_MIN_TIME_BETWEEN_INTERSTITIALS = "adMinTimeBetweenInterstitials";

        public const string GACHAPON_COST = "gachaponCost";        

        public const string MAX_COINS_PER_PLATFORM = "maxCoinsPerPlatform";
        public const string DEFAULT_COIN_SPAWN_CHANCE = "defaultCoinSpawnChance";

        public const string DISTANCE_BETWEEN_PLATFORMS = "distanceBetweenPlatforms";

        public const string COINS_FOR_AD_RULE = "coinsForAd";

        public const string GACHAPON_FOURTH_PICK_WIN_CHANCE = "fourthPickWinChance";
        public const string GACHAPON_ADDED_VAULT_AMOUNT = "gachaponAddedVaultAmount";
        
        /// <summary>
        /// These coin bag IDs and BEST_DEAL_PRODUCT_ID begin with an uppercase letter, unlike most
        /// IDs here, and each value must be kept exactly as written, case included.
        /// </summary>
        public const string EXTRA_SMALL_COIN_BAG_AMOUNT = "ExtraSmallCoinBagAmount";
        public const string SMALL_COIN_BAG_AMOUNT = "SmallCoinBagAmount";
        public const string MEDIUM_COIN_BAG_AMOUNT = "MediumCoinBagAmount";
        public const string LARGE_COIN_BAG_AMOUNT = "LargeCoinBagAmount";
        public const string EXTRA_LARGE_COIN_BAG_AMOUNT = "ExtraLargeCoinBagAmount";
        public const string EXTRA_EXTRA_COIN_BAG_AMOUNT = "ExtraExtraLargeCoinBagAmount";
        public const string BEST_DEAL_PRODUCT_ID = "BestDealProductId";

        /// <summary>
        /// One duplicate return value per rarity, matching the four rarities of the item pool
        /// weights further down.
        /// </summary>
        public const string DUPLICATE_COMMON_RETURN_VALUE = "duplicateCommonReturnValue";
        public const string DUPLICATE_UNCOMMON_RETURN_VALUE = "duplicateUncommonReturnValue";
        public const string DUPLICATE_RARE_RETURN_VALUE = "duplicateRareReturnValue";
        public const string DUPLICATE_EPIC_RETURN_VALUE = "duplicateEpicReturnValue";

        /// <summary>
        /// Boost durations run from an onboarding value through levels 1 to 4, mirrored by the four
        /// upgrade durations below.
        /// </summary>
        public const string DURATION_ONBOARDING_BOOST = "durationOnboardingBoost";        
        public const string DURATION_1_BOOST = "duration1Boost";
        public const string DURATION_2_BOOST = "duration2Boost";
        public const string DURATION_3_BOOST = "duration3Boost";
        public const string DURATION_4_BOOST = "duration4Boost";

        public const string UPGRADE_DURATION_1_BOOST = "upgradeDuration1Boost";
        public const string UPGRADE_DURATION_2_BOOST = "upgradeDuration2Boost";
        public const string UPGRADE_DURATION_3_BOOST = "upgradeDuration3Boost";
        public const string UPGRADE_DURATION_4_BOOST = "upgradeDuration4Boost";
        public const string MAX_CONCURRENT_BOOSTS = "maxConcurrentBoosts";
        public const string MIN_DISTANCE_BETWEEN_SPAWN_BOOST = "minDistanceBetweenSpawnBoost";
        public const string MIN_WAIT_TIME_BEFORE_SPAWNING_BOOST = "minWaitTimeBeforeSpawnBoost";
        public const string MAX_WAIT_TIME_BEFORE_SPAWNING_BOOST = "maxWaitTimeBeforeSpawnBoost";
        public const string PICKUP_DURATION_BEFORE_DESTROYING_BOOST = "pickupDurationBeforeDestroyingBoost";
        public const string SPAWN_OFFSET_FROM_CAMERA_FOR_BOOST = "spawnOffsetFromCameraForBoost";
        public const string COINS_DROPPED_BY_BUBBLE_BOOST = "coinsDroppedByBubbleBoost";

        // Machear upgrades - boost spawn
        public const string BOOST_SPAWN_CHANCE_UPGRADE_AMOUNT = "boostSpawnChanceUpgradeAmount";

        // Machear upgrades - boost
        public const string BOOST_COIN_FADE_OUT_TIME = "boostCoinFadeOutTime";
        public const string BOOST_COIN_MULTIPLIER_AMOUNT = "boostCoinMultiplierAmount";
        public const string TIME_BEFORE_COIN_MULTIPLIER_SPAWNS = "timeBeforeCoinMultiplierBoostSpawns";

        /// <summary>
        /// Weights for the four rarities and for consumables, with the jackpot weighted by its own
        /// ID.
        /// </summary>
        public const string ITEM_POOL_WEIGHT_COMMMON = "commonPoolWeight";
        public const string ITEM_POOL_WEIGHT_UNCOMMMON = "uncommonPoolWeight";
        public const string ITEM_POOL_WEIGHT_RARE = "rarePoolWeight";
        public const string ITEM_POOL_WEIGHT_EPIC = "epicPoolWeight";
        public const string ITEM_POOL_WEIGHT_CONSUMABLE = "consumablePoolWeight";
        public const string JACKPOT_POOL_WEIGHT = "jackpotPoolWeight";

        // Coin generation
        public const string COINS_DROPPED_GUARD = "coinsDroppedGuard";
        public const string COINS_DROPPED_GUARD_HELMET = "coinsDroppedGuardHelmet";
        public const string COINS_DROPPED_BIRD = "coinsDroppedBird";
        public const string COINS_DROPPED_CHARGER = "coinsDroppedCharger";
        public const string COINS_DROPPED_HALBERDIER = "coinsDroppedHalberdier";
        
        /// <summary>
        /// Coin spawn chances for slots 0 to 3, alongside the default chance above and the upgrade
        /// amount below.
        /// </summary>
        public const string SLOT_0_COIN_SPAWN_CHANCE = "slot0CoinSpawnChance";
        public const string SLOT_1_COIN_SPAWN_CHANCE = "slot1CoinSpawnChance";
        public const string SLOT_2_COIN_SPAWN_CHANCE = "slot2CoinSpawnChance";
        public const string SLOT_3_COIN_SPAWN_CHANCE = "slot3CoinSpawnChance";
        public const string COIN_SPAWN_CHANCE_UPGRADE_AMOUNT = "coinSpawnChanceUpgradeAmount";

        /// <summary>
        /// NONE is also a public const, so GetAvailableTypes returns "None" among the rule IDs.
        /// </summary>
        public const string NONE = "None";

        public const string SCORE_SERVER_TIMEOUT = "scoreServerTimeout";
        public const string SCORE_SERVER_CACHE_DURATION = "scoreServerCacheDuration";

        // Weave Features
        public const string LOWEST_COMPATIBLE_WEAVE_VERSION = "lowestCompatibleWeaveVersion";
        public const string FULL_WEAVE_ENABLED = "fullWeaveEnabled";
        public const string FEED_POSTING_ENABLED = "feedPostingEnabled";        
        public const string CAN_EXIT_WEAVE_SOCIAL_FLOW = "canExitWeaveSocialFlow";

        /// <summary>
        /// A from/to pair whose values also start with an uppercase letter.
        /// </summary>
        public const string TOURNAMENT_RECEIVE_AMOUNT_OF_DAYS_FROM = "TournamentReceiveAmountOfDaysFrom";
        public const string TOURNAMENT_RECEIVE_AMOUNT_OF_DAYS_TO = "TournamentReceiveAmountOfDaysTo";

        /// <summary>
        /// Builds a new list on each call from the public static fields; IsLiteral keeps only const
        /// fields, so a static readonly field would be left out.
        /// </summary>
        public static List<string> GetAvailableTypes()
        {
            List<string> result = new List<string>();

            List<FieldInfo> fields = new List<FieldInfo>(typeof(WeaveRuleIDs).GetFields(BindingFlags.Public | BindingFlags.Static));

            foreach (FieldInfo field in fields) {
                if (field.IsLiteral) {
                    // GetValue(null) works because the fields are static. The cast assumes every
                    // public const here is a string, and a const of another type would make it
                    // throw. The result order follows GetFields, which does not promise
                    // declaration order.
                    result.Add((string)field.GetValue(null));
                }
            }

            return result;
        }
    }
}
