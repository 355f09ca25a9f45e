/*
 * String constants naming states, with no logic or instances needed.
 */
using UnityEngine;
using UnityEngine.Events;


namespace Sticky.Utils.PlayerScripts
{
    public class BiomechanicState
    {
        public const string Out = "Out";
        public const string SlideIn = "SlideIn";
        public const string SlideOut = "SlideOut";
        public const string ListElementClaimed = "ListElementClaimed";
        public const string Idle = "Idle";
        public const string Moving = "Moving";

        /// <summary>
        /// These repeat the text of SlideIn and SlideOut, so either name compares equal.
        /// </summary>
        public const string SLIDE_IN = "SlideIn";
        public const string SLIDE_OUT = "SlideOut";
        
        /// <summary>
        /// Its text differs from Idle, so the two never match.
        /// </summary>
        public const string IDLE_IN_SCREEN = "IdleInScreen";

    }

}
