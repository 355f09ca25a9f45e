/*
 * Builds the GameSettingsService for the service locator. It takes the rule and upgrades services
 * from the locator, loads the asset named GameSettings from Resources and passes all three to the
 * constructor.
 */
using UnityEngine;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using Sticky.Utils.Services.Internal;

namespace Game {
	public class GameSettingsServiceFactory : IServiceFactory<GameSettingsService> {
		public GameSettingsService Construct(IServiceLocator serviceLocator) {
			RuleService ruleService = serviceLocator.Get<RuleService>();
			UpgradesService upgradesService = serviceLocator.Get<UpgradesService>();
			GameSettings gameSettings = Resources.Load<GameSettings>("GameSettings");
			return new GameSettingsService(ruleService, gameSettings, upgradesService);
		}
	}
}
