using Sticky.Utils.Services;

namespace WeaveUI {
    /// <summary>
    /// The reward libraries as one service.
    /// </summary>
    public interface IRewardLibraryService : IRewardLibrary, IService {
    }
}
