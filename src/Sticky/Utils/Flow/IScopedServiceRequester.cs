using System.Collections.Generic;

namespace Sticky.Utils.Flow
{
    /// <summary>
    /// Exposes an enumerable of scoped services through a read-only property.
    /// </summary>
    public interface IScopedServiceRequester {
    		IEnumerable<IScopedService>ScopedServices {get;}
    }
}
