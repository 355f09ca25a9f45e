/*
 * Holds, as a Unity asset, the list of per-objective tournament configurations and resolves an
 * objective string to its entry. GetConfig searches the list in order. When nothing matches, it
 * falls back to the entry whose objective equals the asset's default objective. Each
 * ObjectiveConfigData carries the icon, localized texts and scoring flags for one objective. It
 * builds description, completion and progress strings by filling their parameters from a metadata
 * container.
 */
using System;
using UnityEngine;
using SLinq;
using Sticky.Utils.Services;
using Sticky.Utils;
using Sticky.Utils.Flow;
namespace Game {
	[CreateAssetMenu(menuName="Config/Tournaments/ConfigDataObjectives")]
	public class ConfigDataObjectives : ScriptableObject, IService {
		[SerializeField] [ConstantTag(typeof(string), typeof(TourneyObjectives))] string defaultObjective = null;
		[SerializeField] private ObjectiveConfigData[] tournamentConfigurationList;
		
		public string DefaultObjective {
			get {
				return defaultObjective;
			}
		}

		/// <summary>
		/// A linear search returns the first match, so with duplicate objective strings the earlier
		/// entry wins, and an unknown objective gets the default entry instead of null.
		/// </summary>
		public ObjectiveConfigData GetConfig(string objective) {
			foreach(ObjectiveConfigData tournament in tournamentConfigurationList) {
				if(tournament.Objective == objective) {
					return tournament;
				}
			}

			return GetDefaultConfig();
		}

		public ObjectiveConfigData GetDefaultConfig() {
			return tournamentConfigurationList.First(x => x.Objective == defaultObjective);
		}
	}

	[Serializable]
	public class ObjectiveConfigData : IObjectiveConfig {
		[SerializeField, ConstantTag(typeof(string), typeof(TourneyObjectives))] private string objective = null;
		[SerializeField] private Sprite topBarIcon = null;
		[SerializeField] private SerializedString complete = null;
		[SerializeField] private SerializedString description = null;
		[SerializeField] private SerializedString progress = null;
		[SerializeField] private SerializedString scoreUnit = null;
		/// <summary>
		/// Objectives count as single-run unless this flag is cleared, while the two scoring flags
		/// below start false.
		/// </summary>
		[SerializeField] private bool isSingleRunObjective = true;
		[SerializeField] private bool timeIsScore = false;
		[SerializeField] private bool zeroIsValidScore = false;
		[SerializeField] string[] towerElementsTagsToDisable;

		public string Objective { get { return objective; } }
		public Sprite TopBarIcon { get { return topBarIcon; } }
		public SerializedString Complete { get { return complete; } }
		public SerializedString Description { get { return description; } }
		public SerializedString Progress { get { return progress; } }
		public SerializedString ScoreUnit { get { return scoreUnit; } }
		public bool IsSingleRunObjective { get { return isSingleRunObjective; } }
		public bool TimeIsScore { get { return timeIsScore; } }
		public bool ZeroIsValidScore { get { return zeroIsValidScore; } }
		public string[] TowerElementsTagsToDisable { get { return towerElementsTagsToDisable; } }

		public Sticky.Utils.StringItem GetUpdatedDescription(Sticky.Utils.Data.IDataContainer metaData) {
			return StringItemParameters.SetFromMetaData(description.value,metaData);
		}

		public Sticky.Utils.StringItem GetUpdatedComplete(Sticky.Utils.Data.IDataContainer metaData) {
			return StringItemParameters.SetFromMetaData(complete.value,metaData);
		}

		public Sticky.Utils.StringItem GetUpdatedProgress(Sticky.Utils.Data.IDataContainer metaData, int progress) {
			// Parameters from the metadata are applied first, then progress is set from the passed
			// count as decimal text, so 42 becomes "42".
			StringItem progressString = StringItemParameters.SetFromMetaData(this.progress.value, metaData);
			progressString.SetParameter("progress", progress.ToString());
			return progressString;
		}
	}
}
