using UnityEngine;

namespace Sticky.Utils.Options
{
    /// <summary>
    /// A readable and writable value of type T.
    /// </summary>
    public interface IValueProvider<T>
    {
        T Value { get; set; }
    }
}
