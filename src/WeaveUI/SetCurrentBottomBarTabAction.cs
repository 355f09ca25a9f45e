/*
 * A node Action that, on activation, first runs the base activation and then writes its serialized
 * tab index to BottomBarUI.CurrentTab.
 */
using UnityEngine;
using Sticky.Utils.NodeCore;

namespace WeaveUI
{
    public class SetCurrentBottomBarTabAction : Action
    {
        #region Serialized Fields
         
        [SerializeField]
        private int tab;
        #endregion

        #region Lifecycle
         
        public override void OnActivate()
        {
            base.OnActivate();
            BottomBarUI.CurrentTab = tab;
        }
        #endregion
    }
}
