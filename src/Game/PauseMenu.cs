/*
 * Fills the pause screen's title, objective text, icon and remaining-time label when it awakes,
 * after first stopping all UI audio. The current objective's associated tournament chooses where
 * the data comes from. With a tournament, the configs it names and its metadata drive the texts.
 * Without one, the default tournament and objective configs are used with an empty data container.
 * UpdateDuration then shows or hides the duration element depending on whether a leaderboard is
 * available.
 */
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using WeaveUI;

namespace Game
{
    public class PauseMenu : MonoBehaviour
    {
        #region Unity Inspector Fields
        [SerializeField]
        private Image tournamentIcon;

        [SerializeField]
        private UIElement titleElement;

        [SerializeField]
        private UIElement objectiveElement;

        [SerializeField]
        private UIElement durationElement;
        #endregion

        /// <summary>
        /// Set only by UpdateDuration. It is null when there is no tournament or the tournament has
        /// no active or available leaderboard.
        /// </summary>
        private TimedLeaderboardConfigData leaderboard;
        private LocalizationLibrary localizationLibrary;

        /// <summary>
        /// Each of these properties looks up the text setting on its element at every access rather
        /// than caching it.
        /// </summary>
        private UIElementTextSetting tittleText { get { return titleElement.Get<UIElementTextSetting>(); } }
        private UIElementTextSetting objectiveText { get { return objectiveElement.Get<UIElementTextSetting>(); } }
        private UIElementTextSetting durationText { get { return durationElement.Get<UIElementTextSetting>(); } }

        protected void Awake()
        {
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new UIAudioEvent("STOP_ALL"));

            localizationLibrary = GlobalServiceLocator.Instance.Get<LocalizationLibrary>();
            // CurrentObjective is dereferenced right away, so the objective service must already
            // hold an objective when the menu awakes.
            BaseObjective currentObjective = GlobalServiceLocator.Instance.Get<CurrentObjectiveService>().CurrentObjective;
            
            ConfigDataObjectives configDataObjectives = GlobalServiceLocator.Instance.Get<ConfigDataObjectives>();
            
            Tournament tournament = currentObjective.AssociatedTournament;
            GameTournamentConfigData tournamentConfigData = null;

            if (tournament != null)
            {
                tournamentConfigData = new GameTournamentConfigData(GlobalServiceLocator.Instance.Get<ConfigDataTournaments>().GetConfig(tournament.TournamentConfigID));
                objectiveText.SetData(configDataObjectives.GetConfig(tournament.GetObjective()).GetUpdatedDescription(tournament == null ? new Sticky.Utils.Data.DataContainer() : tournament.MetaData));
                tittleText.SetData(tournamentConfigData.GetUpdatedTitle(tournament == null ? new Sticky.Utils.Data.DataContainer() : tournament.MetaData));
                tournamentIcon.sprite = tournamentConfigData.Image;
                UpdateDuration(tournament);
            }
            else
            {
                // In this default branch the tournament is null, so the ternaries below always
                // pass a new empty DataContainer to the description and the title.
                tournamentConfigData = new GameTournamentConfigData(GlobalServiceLocator.Instance.Get<ConfigDataTournaments>().GetDefaultConfig());
                objectiveText.SetData(configDataObjectives.GetDefaultConfig().GetUpdatedDescription(tournament == null ? new Sticky.Utils.Data.DataContainer() : tournament.MetaData));
                tittleText.SetData(tournamentConfigData.GetUpdatedTitle(tournament == null ? new Sticky.Utils.Data.DataContainer() : tournament.MetaData));
                tournamentIcon.sprite = tournamentConfigData.Image;
                UpdateDuration(null);
            }
        }

        private void UpdateDuration(Tournament tournament = null)
        {
            // The duration label is shown only when both a tournament and its leaderboard exist.
            // The remaining time comes from GetTimeSpanLeft, formatted as a localized short time
            // span.
            leaderboard = tournament == null ? null : tournament.ActiveOrAvailableLeaderboard;
            if (tournament != null && leaderboard != null)
            {
                durationElement.gameObject.SetActive(true);
                durationText.SetData(localizationLibrary.GetLocalizedShortTimeSpan(leaderboard.GetTimeSpanLeft()));
            }
            else
            {
                durationElement.gameObject.SetActive(false);
            }
        }
    }
}
