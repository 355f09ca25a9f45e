/*
 * Lists item type identifiers as public string constants, and GetAvailableTypes uses reflection to
 * gather the value of every public static const field into a new list. Adding a const string to
 * the class is enough to make it appear in that list, with no other edit. The identifiers come in
 * numbered series: players, trails, tournament rewards, achievement rewards, unlocks and upgrades.
 * Unlike the error codes, the values are camelCase and do not match the constant names, so lookups
 * must use the value, not the name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Object = UnityEngine.Object;

namespace Sticky.Utils.Weave
{
    [Serializable]
    public class ItemType
    {
        /// <summary>
        /// Values must stay unique, because GetAvailableTypes does no deduplication and a repeated
        /// value would show up twice in its result.
        /// </summary>
        public const string EMPTY_SLOT = "emptySlot";
        public const string AD_DISABLER = "adDisabler";
        public const string KISS = "kiss";
        public const string COIN = "coin";
        public const string COMMON = "common";
        public const string UNCOMMON = "uncommon";
        public const string RARE = "rare";
        public const string EPIC = "epic";
        public const string BOOST_PACK = "boostPack";
        public const string BOOST1 = "boost1";
        public const string BOOST2 = "boost2";
        public const string BOOST3 = "boost3";
        public const string BOOST4 = "boost4";
        public const string JACKPOT = "jackpot";
        /// <summary>
        /// Player numbers are zero-padded to two digits, so an ordinal sort keeps them in numeric
        /// order, with "player02" before "player10"; the trail series below is padded the same way.
        /// </summary>
        public const string PLAYER01 = "player01";
        public const string PLAYER02 = "player02";
        public const string PLAYER03 = "player03";
        public const string PLAYER04 = "player04";
        public const string PLAYER05 = "player05";
        public const string PLAYER06 = "player06";
        public const string PLAYER07 = "player07";
        public const string PLAYER08 = "player08";
        public const string PLAYER09 = "player09";
        public const string PLAYER10 = "player10";
        public const string PLAYER11 = "player11";
        public const string PLAYER12 = "player12";
        public const string PLAYER13 = "player13";
        public const string PLAYER14 = "player14";
        public const string PLAYER15 = "player15";
        public const string PLAYER16 = "player16";
        public const string PLAYER17 = "player17";
        public const string PLAYER18 = "player18";
        public const string PLAYER19 = "player19";
        public const string PLAYER20 = "player20";
        public const string PLAYER21 = "player21";
        public const string PLAYER22 = "player22";
        public const string PLAYER23 = "player23";
        public const string PLAYER24 = "player24";
        public const string TRAIL01 = "trail01";
        public const string TRAIL02 = "trail02";
        public const string TRAIL03 = "trail03";
        public const string TRAIL04 = "trail04";
        public const string TRAIL05 = "trail05";
        public const string TRAIL06 = "trail06";
        public const string TRAIL07 = "trail07";
        public const string TRAIL08 = "trail08";
        public const string TRAIL09 = "trail09";
        public const string TRAIL10 = "trail10";
        public const string TRAIL11 = "trail11";
        public const string TRAIL12 = "trail12";
        /// <summary>
        /// Fourteen tournaments with three rewards each give 42 constants; their numbers are not
        /// padded, so an ordinal sort puts "tourney10Reward1" before both "tourney1Reward1" and
        /// "tourney2Reward1".
        /// </summary>
        public const string TOURNEY_1_REWARD_1 = "tourney1Reward1";
        public const string TOURNEY_1_REWARD_2 = "tourney1Reward2";
        public const string TOURNEY_1_REWARD_3 = "tourney1Reward3";
        public const string TOURNEY_2_REWARD_1 = "tourney2Reward1";
        public const string TOURNEY_2_REWARD_2 = "tourney2Reward2";
        public const string TOURNEY_2_REWARD_3 = "tourney2Reward3";
        public const string TOURNEY_3_REWARD_1 = "tourney3Reward1";
        public const string TOURNEY_3_REWARD_2 = "tourney3Reward2";
        public const string TOURNEY_3_REWARD_3 = "tourney3Reward3";
        public const string TOURNEY_4_REWARD_1 = "tourney4Reward1";
        public const string TOURNEY_4_REWARD_2 = "tourney4Reward2";
        public const string TOURNEY_4_REWARD_3 = "tourney4Reward3";
        public const string TOURNEY_5_REWARD_1 = "tourney5Reward1";
        public const string TOURNEY_5_REWARD_2 = "tourney5Reward2";
        public const string TOURNEY_5_REWARD_3 = "tourney5Reward3";
        public const string TOURNEY_6_REWARD_1 = "tourney6Reward1";
        public const string TOURNEY_6_REWARD_2 = "tourney6Reward2";
        public const string TOURNEY_6_REWARD_3 = "tourney6Reward3";
        public const string TOURNEY_7_REWARD_1 = "tourney7Reward1";
        public const string TOURNEY_7_REWARD_2 = "tourney7Reward2";
        public const string TOURNEY_7_REWARD_3 = "tourney7Reward3";
        public const string TOURNEY_8_REWARD_1 = "tourney8Reward1";
        public const string TOURNEY_8_REWARD_2 = "tourney8Reward2";
        public const string TOURNEY_8_REWARD_3 = "tourney8Reward3";
        public const string TOURNEY_9_REWARD_1 = "tourney9Reward1";
        public const string TOURNEY_9_REWARD_2 = "tourney9Reward2";
        public const string TOURNEY_9_REWARD_3 = "tourney9Reward3";
        public const string TOURNEY_10_REWARD_1 = "tourney10Reward1";
        public const string TOURNEY_10_REWARD_2 = "tourney10Reward2";
        public const string TOURNEY_10_REWARD_3 = "tourney10Reward3";
        public const string TOURNEY_11_REWARD_1 = "tourney11Reward1";
        public const string TOURNEY_11_REWARD_2 = "tourney11Reward2";
        public const string TOURNEY_11_REWARD_3 = "tourney11Reward3";
        public const string TOURNEY_12_REWARD_1 = "tourney12Reward1";
        public const string TOURNEY_12_REWARD_2 = "tourney12Reward2";
        public const string TOURNEY_12_REWARD_3 = "tourney12Reward3";
        public const string TOURNEY_13_REWARD_1 = "tourney13Reward1";
        public const string TOURNEY_13_REWARD_2 = "tourney13Reward2";
        public const string TOURNEY_13_REWARD_3 = "tourney13Reward3";
        public const string TOURNEY_14_REWARD_1 = "tourney14Reward1";
        public const string TOURNEY_14_REWARD_2 = "tourney14Reward2";
        public const string TOURNEY_14_REWARD_3 = "tourney14Reward3";
        /// <summary>
        /// The achievement series runs from 1 to 8 and has one reward per achievement.
        /// </summary>
        public const string ACHIEVEMENT_1_REWARD = "achievement1Reward";
        public const string ACHIEVEMENT_2_REWARD = "achievement2Reward";
        public const string ACHIEVEMENT_3_REWARD = "achievement3Reward";
        public const string ACHIEVEMENT_4_REWARD = "achievement4Reward";
        public const string ACHIEVEMENT_5_REWARD = "achievement5Reward";
        public const string ACHIEVEMENT_6_REWARD = "achievement6Reward";
        public const string ACHIEVEMENT_7_REWARD = "achievement7Reward";
        public const string ACHIEVEMENT_8_REWARD = "achievement8Reward";
        public const string THEME_1_UNLOCK = "theme1Unlock";
        public const string THEME_2_UNLOCK = "theme2Unlock";
        public const string THEME_3_UNLOCK = "theme3Unlock";
        public const string PRINCESS_1_UNLOCK = "princess1Unlock";
        public const string PRINCESS_2_UNLOCK = "princess2Unlock";
        public const string PRINCESS_3_UNLOCK = "princess3Unlock";
        public const string PRINCESS_4_UNLOCK = "princess4Unlock";
        public const string PRINCESS_5_UNLOCK = "princess5Unlock";
        public const string PRINCESS_6_UNLOCK = "princess6Unlock";
        public const string PRINCESS_7_UNLOCK = "princess7Unlock";
        public const string PRINCESS_8_UNLOCK = "princess8Unlock";
        public const string PRINCESS_9_UNLOCK = "princess9Unlock";
        public const string PRINCESS_10_UNLOCK = "princess10Unlock";
        public const string BOOST_1_UPGRADE_UNLOCK = "boost1UpgradeUnlock";
        public const string BOOST_2_UPGRADE_UNLOCK = "boost2UpgradeUnlock";
        public const string BOOST_3_UPGRADE_UNLOCK = "boost3UpgradeUnlock";
        public const string BOOST_4_UPGRADE_UNLOCK = "boost4UpgradeUnlock";
        /// <summary>
        /// Tournament slot numbering starts at 0, while the theme, princess and boost series above
        /// start at 1.
        /// </summary>
        public const string TOURNAMENT_SLOT_0_UNLOCK = "tournamentSlot0Unlock";
        public const string TOURNAMENT_SLOT_1_UNLOCK = "tournamentSlot1Unlock";
        public const string TOURNAMENT_SLOT_2_UNLOCK = "tournamentSlot2Unlock";
        public const string TOURNAMENT_SLOT_3_UNLOCK = "tournamentSlot3Unlock";
        public const string COIN_MULTIPLIER_SPAWN_CHANCE_UPGRADE = "coinMultiplierSpawnChanceUpgrade";
        public const string COIN_SPAWN_CHANCE_UPGRADE = "coinSpawnChanceUpgrade";
        public const string BOOST_SPAWN_CHANCE_UPGRADE = "boostSpawnChanceUpgrade";
        /// <summary>
        /// "weaveCoin" is a separate identifier from "coin", and both values appear in the list
        /// GetAvailableTypes returns.
        /// </summary>
        public const string WEAVE_COIN = "weaveCoin";

        /// <summary>
        /// Reflects over the class on each call and returns a fresh list, so a caller can change
        /// the result without affecting later calls; with the 125 constants declared above, the
        /// list holds 125 strings.
        /// </summary>
        public static List<string> GetAvailableTypes()
        {
            List<string> types = new List<string>();
            // Both flags are needed, since const fields count as static and leaving out Static
            // would return no fields at all; the order of GetFields is not guaranteed to follow
            // declaration order, so callers should not rely on the position of an entry.
            List<FieldInfo> fiList = new List<FieldInfo>(typeof(ItemType).GetFields(BindingFlags.Public | BindingFlags.Static));
            foreach (FieldInfo fi in fiList)
            {
                // IsLiteral keeps only const fields, so a public static readonly field added later
                // would be skipped even if it held a string.
                if (fi.IsLiteral)
                {
                    // A static field has no instance, so null is passed; the cast assumes every
                    // const here is a string, and a const of another type would make it throw
                    // InvalidCastException.
                    types.Add((string)fi.GetValue(null));
                }
            }
            return types;
        }
    }
}
