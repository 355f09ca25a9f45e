// Part of the stand-in for the Unity engine: a UI drop-down list; holds its options and the index of
// the chosen one, shows nothing.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        private int valueIndex;

        public List<OptionData> options { get; set; } = new List<OptionData>();

        public int value
        {
            get { return valueIndex; }
            set { valueIndex = Mathf.Clamp(value, 0, options.Count - 1); }
        }

        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }
    }
}
