/*
 * Rule that is valid when the FirstTimeIntro preference was true at activation, the inverse of
 * DontSkipIntroRule.
 */
using UnityEngine;
using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;

namespace Game
{
    public class SkipIntroRule : Rule
    {
        public const string SKIP_INTRO_KEY = "FirstTimeIntro";
        bool skip;

        public override string DisplayName
        {
            get
            {
                return "Skip Intro";
            }
        }

        public override bool Valid
        {
            get
            {
                return skip;
            }
        }

        public override void OnActivate()
        {
            // The key is read only here and a missing key gives false, so Valid stays false until
            // activation and does not see later changes.
            skip = StickyPlayerPrefs.GetBool(SKIP_INTRO_KEY, false);
        }

    }
}
