/*
 * A coroutine extension that yields one frame at a time until the handler reports the named state
 * or the Timer built from timeOut no longer tests true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.PlayerScripts
{
    public static class BiomechanicStateExtensions
    {
        public static IEnumerator WaitUntillIsInState(this BiomechanicStateHandler biomechanicStateHandler, string state, float timeOut)
        {
            Timer timer = new Timer(timeOut);
            while (!biomechanicStateHandler.IsInState(state) && timer)
            {
                yield return null;
            }
        }
    }
}
