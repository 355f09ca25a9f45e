/*
 * Keeps a single pool built from the "Coin" prefab name and prefilled with 50 coins at
 * construction. GetCoin hands coins out from that pool.
 */
using Sticky.Utils;
using Sticky.Utils.Services;


namespace Game
{
	public class CoinPoolService : IService
    {
        PrefabObjectPool<Coin> coinPool;

        public CoinPoolService(UnityCallbackService unityCallbackService)
        {
            coinPool = new PrefabObjectPool<Coin>("Coin", unityCallbackService, 50, true);
            coinPool.FillPool(50);
        }

        public Coin GetCoin()
        {
            Coin coin = coinPool.GetPoolableObject();            
            return coin;
        }
    }

    public class CoinPoolServiceFactory : IServiceFactory<CoinPoolService>
    {
        public CoinPoolServiceFactory()
        {
        }

        public CoinPoolService Construct(IServiceLocator serviceLocator)
        {
            return new CoinPoolService(
                serviceLocator.Get<UnityCallbackService>()
            );
        }
    }
}
