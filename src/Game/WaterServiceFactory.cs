/*
 * Builds the WaterService by loading the water-rising effect prefab through its resource path and
 * passing it, with the game and current-objective services from the locator, to the constructor.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using Sticky.Utils;
using UnityEngine;

namespace Game {
	public class WaterServiceFactory : IServiceFactory<WaterService> {
		public WaterService Construct(IServiceLocator serviceLocator) {
			GameObject prefab = "Pref_FX_WaterRising".Load<GameObject>();
			return new WaterService(prefab, serviceLocator.Get<GameService>(), serviceLocator.Get<CurrentObjectiveService>());
		}
	}
}
