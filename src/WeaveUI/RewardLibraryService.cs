/*
 * Combines several reward libraries behind one interface. The factory builds it from the single
 * RewardLibrary asset loaded from Resources under that name.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using System.Collections.Generic;
using UnityEngine;

namespace WeaveUI {
    public class RewardLibraryServiceFactory : IServiceFactory<RewardLibraryService> {
        public RewardLibraryService Construct(IServiceLocator serviceLocator) {
            var library = Resources.Load<RewardLibrary>("RewardLibrary");
            return new RewardLibraryService(library);
        }
    }

    public class RewardLibraryService : IRewardLibraryService {
        private IRewardLibrary[] libraries;

        public RewardLibraryService(params IRewardLibrary[] libraries) {
            this.libraries = libraries;
        }

        public RewardConfiguration[] RewardConfiguration {
            get {
                // Builds a new array on every read by joining each library's configurations in
                // order. Duplicates across libraries are kept.
                List<RewardConfiguration> configs = new List<RewardConfiguration>();
                foreach (var library in libraries)
                {
                    configs.AddRange(library.RewardConfiguration);
                }

                return configs.ToArray();
            }
        }

        public RewardConfiguration GetRewardConfigurationForItem(string itemID) {
            // Queries the libraries in order and the first non-null result wins. The method
            // returns null only if every library returns null.
            foreach (var library in libraries)
            {
                var config = library.GetRewardConfigurationForItem(itemID);
                if (config != null)
                    return config;
            }

            return null;
        }
    }
}
