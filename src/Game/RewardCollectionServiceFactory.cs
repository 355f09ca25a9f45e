/*
 * Creates an empty RewardCollectionService; it needs nothing from the service locator.
 */
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.Score;
using UnityEngine;
using Sticky.Utils.Services;

namespace Game
{
    public class RewardCollectionServiceFactory : IServiceFactory<RewardCollectionService>
    {
        public RewardCollectionService Construct(IServiceLocator serviceLocator)
        {
            return new RewardCollectionService(); ;
        }
    }
}
