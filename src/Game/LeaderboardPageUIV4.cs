/*
 * Leaderboard page that, in Awake, sets up the global list view from the "kissLeaderboard"
 * configuration and shows its root. It then refreshes the list whenever a login succeeds. The
 * login subscription is held for the component's lifetime and removed in OnDestroy.
 */
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
    public class LeaderboardPageUIV4 : MonoBehaviour
    {
        [SerializeField]
        private LeaderboardListView globalLeaderboardListView;

        [SerializeField]
        private GameObject globalView;

        [SerializeField]
        private UIElement myRankElement;

        private LeaderboardConfigurationData leaderboardConfigurationData;
        private WeaveLoginService weaveLoginService;

        protected void Awake()
        {
            weaveLoginService = GlobalServiceLocator.Instance.Get<WeaveLoginService>();
            // Removing before adding leaves exactly one subscription even if this handler was
            // already registered, so each successful login refreshes the list once.
            weaveLoginService.LoggedInEvent -= OnLoggedInEvent;
            weaveLoginService.LoggedInEvent += OnLoggedInEvent;

            GetGlobalScores();
            globalView.SetActive(true);
        }

        protected void OnDestroy()
        {
            weaveLoginService.LoggedInEvent -= OnLoggedInEvent;
        }



        private void OnLoggedInEvent(bool success, bool wasSilentLogin, Error error, IAuthenticationData authenticationData)
        {
            // Failed logins leave the list as it is, and a null or destroyed list view is skipped.
            if (success && globalLeaderboardListView != null)
            {
                globalLeaderboardListView.UpdateView();
            }
        }


        private void GetGlobalScores()
        {
            leaderboardConfigurationData = GlobalServiceLocator.Instance.Get<LeaderboardConfigurationData>();
            LeaderboardConfigData leaderboardConfig = leaderboardConfigurationData.GetLeaderboardByID("kissLeaderboard");
            globalLeaderboardListView.Initialize(leaderboardConfig, false, 6, 1, 1, false, true, false, false, true);
        }
    }
}
