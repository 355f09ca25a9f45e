/*
 * Test screen that builds one bar per achievement from AchievementService and lets the user
 * re-fetch them from the server. Awake looks up the services and builds the bars. The Retrieve
 * button starts a request. On success every bar is destroyed and rebuilt; on failure an error
 * dialog is shown and the request is retried if the error gets resolved. isRetrieving is shared
 * between the request callback and Update, which disables the button while a request is open.
 */
using System.Collections.Generic;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;


namespace Sticky.Utils.Weave
{
    public class WeaveAchievementsTestUI : MonoBehaviour
    {
        [SerializeField] private LogPane logPane     = null;

        [SerializeField] private RectTransform    achievementBarParent                = null;
        [SerializeField] private GameObject       achievementBarPrefab                = null;
        [SerializeField] private GameObject       crossAppAchievementBarPrefab        = null;
        [SerializeField] private GameObject       crossAppAchievementHeaderGO         = null;
        [SerializeField] private GameObject       performedInThisGameGO               = null;
        [SerializeField] private GameObject       rewardInThisGameGO                  = null;

        [SerializeField] private Button           retrieveButton                      = null;

        /// <summary>
        /// Every bar created by GenerateAchievements, kept so a successful retrieve can destroy
        /// them all before rebuilding.
        /// </summary>
        private List<WeaveAchievementBar>           achievementBars     = new List<WeaveAchievementBar>();
        private AchievementService                  achievementService  = null;
        private bool                                isRetrieving        = false;
        private ErrorPopupService                   errorPopupService   = null;

        /// <summary>
        /// Both services must be fetched before GenerateAchievements runs, because it reads
        /// achievementService and the failure path uses errorPopupService.
        /// </summary>
        protected void Awake()
        {
            errorPopupService   = GlobalServiceLocator.Instance.Get<ErrorPopupService>();
            retrieveButton.onClick.AddListener( OnRetrieveButtonClickedEvent );
            achievementService  = GlobalServiceLocator.Instance.Get<AchievementService>();

            GenerateAchievements();
        }

        protected void Update()
        {
            retrieveButton.interactable = !isRetrieving;
        }

        /// <summary>
        /// Makes three passes over the same list. Achievements that are not cross-app go to the top
        /// of the parent. Cross-app ones rewarded in this app go under the reward header. Cross-app
        /// ones performed in this app go under the performed header.
        /// </summary>
        private void GenerateAchievements()
        {
            WeaveConfigurationData      config              = GlobalServiceLocator.Instance.Get<WeaveConfigurationData>();
            string                      weaveAppID          = config.WeaveAppID;

            List<Achievement>  achievements        = achievementService.GetAchievements();
            foreach( Achievement achievement in achievements ) {
                if( achievement.IsCrossAppAchievement ) {
                    continue;
                }
                GameObject          go              = GameObject.Instantiate( achievementBarPrefab );
                go.transform.SetParent( achievementBarParent );
                go.transform.Reset();
                // Index 0 puts each new bar above the ones before it, so the list shows in
                // reverse. For example, achievements A then B appear as B over A.
                go.transform.SetSiblingIndex( 0 );

                WeaveAchievementBar setupView       = go.GetComponent<WeaveAchievementBar>();
                achievementBars.Add( setupView );
                setupView.Initialize( achievement, weaveAppID, logPane );
            }

            int didReward       = 0;
            foreach( Achievement achievement in achievements ) {
                // A cross-app achievement whose Reward.AppID matches this app gets a bar here. It
                // gets a second bar in the next pass if its AppID also matches.
                if( !achievement.IsCrossAppAchievement || achievement.Reward.AppID != weaveAppID ) {
                    continue;
                }
                didReward++;
                GameObject          go              = GameObject.Instantiate( crossAppAchievementBarPrefab );
                go.transform.SetParent( achievementBarParent );
                go.transform.Reset();
                // Each bar goes directly after the header, so bars in this section also appear in
                // reverse order.
                go.transform.SetSiblingIndex( rewardInThisGameGO.transform.GetSiblingIndex()+1 );

                WeaveAchievementBar setupView       = go.GetComponent<WeaveAchievementBar>();
                achievementBars.Add( setupView );
                setupView.Initialize( achievement, weaveAppID, logPane );
            }

            int didTrigger      = 0;
            foreach( Achievement achievement in achievements ) {
                if( !achievement.IsCrossAppAchievement || achievement.AppID != weaveAppID ) {
                    continue;
                }
                didTrigger++;
                GameObject          go              = GameObject.Instantiate( crossAppAchievementBarPrefab );
                go.transform.SetParent( achievementBarParent );
                go.transform.Reset();
                go.transform.SetSiblingIndex( performedInThisGameGO.transform.GetSiblingIndex()+1 );

                WeaveAchievementBar setupView       = go.GetComponent<WeaveAchievementBar>();
                achievementBars.Add( setupView );
                setupView.Initialize( achievement, weaveAppID, logPane );
            }

            // The cross-app header is shown if either section has bars, and each sub-header only
            // when its own count is above zero.
            crossAppAchievementHeaderGO.SetActive( didReward > 0 || didTrigger > 0 );
            rewardInThisGameGO.SetActive( didReward > 0 );
            performedInThisGameGO.SetActive( didTrigger > 0 );
        }

        /// <summary>
        /// Can run again from inside its own error callback, so a resolved error retries the
        /// request with a fresh handler.
        /// </summary>
        private void OnRetrieveButtonClickedEvent()
        {
            RetrieveAchievementsHandler             handler     = new RetrieveAchievementsHandler( ( bool success, RequestError error, AchievementServerData[] progress ) =>
            {
                logPane.Append( "Retrieving achievements finished, success: " + success + ", error: " + error );
                isRetrieving = false;
                
                if( success ) {
                    foreach( WeaveAchievementBar bar in achievementBars ) {
                        Destroy( bar.gameObject );
                    }
                    achievementBars.Clear();
                    // Rebuilds from whatever GetAchievements now returns after the server data has
                    // been fetched.
                    GenerateAchievements();
                } else {
                    errorPopupService.ShowErrorDialog( error, ( bool errorResolved, NodeRuntime.LayerActivator layer ) =>
                    {
                        if( errorResolved ) {
                            OnRetrieveButtonClickedEvent();
                        }
                    }, "ANY" );
                }
            } );
            // The flag is set before the request starts. If the handler ran synchronously inside
            // RetrieveAchievements, setting it afterwards would overwrite the callback's false and
            // leave the button disabled for good.
            isRetrieving = true;
            achievementService.RetrieveAchievements( handler );
        }
    }
}
