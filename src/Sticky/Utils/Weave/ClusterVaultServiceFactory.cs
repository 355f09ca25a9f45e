using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
	/// <summary>
	/// Builds the vault service; its last known state is kept in the "vaultData" packet.
	/// </summary>
	public class ClusterVaultServiceFactory : IServiceFactory<ClusterVaultService>
	{
		public ClusterVaultService Construct(IServiceLocator serviceLocator)
		{
			LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();
			return new ClusterVaultService(localDataManager, localDataManager.GetDataPacket("vaultData", true), serviceLocator.Get<WeaveRequestService>(), serviceLocator.Get<WeaveRequestErrorResolver>());
		}
	}
}
