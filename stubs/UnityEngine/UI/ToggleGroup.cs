// Part of the stand-in for the Unity engine: a group of toggles of which one is on at a time.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        /// <summary>The enabled toggles whose group this is.</summary>
        internal List<Toggle> toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        internal bool AnyTogglesOn()
        {
            return toggles.Any(t => t.isOn);
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return toggles.Where(t => t.isOn);
        }

        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            toggles = new List<Toggle>();
        }
    }
}
