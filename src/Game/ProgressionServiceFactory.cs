/*
 * Assembles the ProgressionService from the locator's StatLogger and LocalDataManager, the
 * "progressData" packet held by that manager, and the level list of the "ProgressConfig" asset,
 * which Resources.Load must find in a Resources folder.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Data;
using UnityEngine;
using Sticky.Utils.Tracking;

namespace Game
{
	public class ProgressionServiceFactory : IServiceFactory<ProgressionService>
	{
		public ProgressionService Construct(IServiceLocator serviceLocator)
		{
            LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();
            DataPacket progressData = localDataManager.GetDataPacket("progressData", true);

            ProgressConfig progressConfig = Resources.Load<ProgressConfig>("ProgressConfig");

			return new ProgressionService(serviceLocator.Get<StatLogger>(), localDataManager, progressData, progressConfig.ProgressLevels);
		}
	}
}
