/*
 * Rule that is valid once the scoped delay service reports completion; the service is looked up on
 * activation, so OnActivate has to run before Valid is read.
 */
using UnityEngine;
using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;

namespace Game
{
    public class ScopedDelayRule : Rule
    {
        ScopedDelayService scopedDelayService;

        public override bool Valid
        {
            get
            {
                return scopedDelayService.IsCompleted;
            }
        }

        public override void OnActivate()
        {
            base.OnActivate();
            scopedDelayService = GlobalServiceLocator.Instance.Get<ScopedDelayService>();
        }


    }
}
