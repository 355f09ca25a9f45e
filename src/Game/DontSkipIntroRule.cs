/*
 * Rule that is valid while the FirstTimeIntro preference is false, the inverse of SkipIntroRule,
 * which reads the same key.
 */
using UnityEngine;
using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;

namespace Game
{
    public class DontSkipIntroRule : Rule
    {

        bool skip;

        public override string DisplayName
        {
            get
            {
                return "Don't Skip Intro";
            }
        }

        public override bool Valid
        {
            get
            {
                return !skip;
            }
        }

        public override void OnActivate()
        {
            // A missing key reads as false, so the intro is not skipped; before activation skip is
            // false and Valid returns true.
            skip = StickyPlayerPrefs.GetBool("FirstTimeIntro", false);
        }

    }
}
