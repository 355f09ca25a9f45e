using UnityEngine;

namespace Sticky.Utils.Options
{
    /// <summary>
    /// A value provider whose value has Min and Max bounds.
    /// </summary>
    public interface IRangedValueProvider<T> : IValueProvider<T> {
    		T Min{ get; }
    		T Max { get; }
    }
}
