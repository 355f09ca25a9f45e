/*
 * Sends and fetches leaderboard scores through the Weave request service for the score server base
 * class. Submitting posts one score and turns the reply into a UserScore. Retrieving runs a
 * coroutine that pages through scores, optionally fetches the entries around the player, and packs
 * them into HighscoreData. Both paths wrap the caller's callback so that a first failure goes to
 * the error resolver; if it reports success, the whole operation runs once more with isRetry set.
 * Users found in replies are merged into the shared user service.
 */
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Localization;
using Logger = Sticky.Utils.Logger;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Server;
using Sticky.Utils.Users;
using UnityEngine;

namespace Sticky.Utils.Weave
{
    public class WeaveScoreServer : ScoreServerBase
    {
        private readonly WeaveRequestService weaveRequestService;
        private readonly WeaveUserService userService;
	    private readonly WeaveRequestErrorResolver weaveRequestErrorResolver;

	    /// <summary>
	    /// Passes the shared settings and storage to the base class and keeps the request service,
	    /// user service and error resolver for the calls below.
	    /// </summary>
	    public WeaveScoreServer(WeaveRequestService weaveRequestService, int timeOutTime, int cacheRetrievedScoresExpirationSeconds, CoroutineService coroutineService, IPingServer pingServer, DataPacket scoreServerData, IDataContainer cachedSubmitData, IDataContainer processingSubmitData, LocalDataManager localDataManager, WeaveUserService userService, LeaderboardConfigurationService leaderboardConfiguration, ConnectionChecker connectionChecker, WeaveRequestErrorResolver weaveRequestErrorResolver) : base (timeOutTime, cacheRetrievedScoresExpirationSeconds, coroutineService, pingServer, scoreServerData, cachedSubmitData, processingSubmitData, localDataManager, leaderboardConfiguration, connectionChecker)
        {
            this.userService = userService;
            this.weaveRequestService = weaveRequestService;
            this.weaveRequestErrorResolver = weaveRequestErrorResolver;
        }

        public override IUserService UserService
        {
            get { return userService; }
        }

        protected override void PerformSubmitScore(string tableID, int score, SubmitScoreToDBHandler onCompleteCallback)
        {
            PerformSubmitScore(tableID, score, onCompleteCallback, false);
        }

        /// <summary>
        /// Private overload carrying isRetry; the override always starts with false.
        /// </summary>
        private void PerformSubmitScore(string tableID, int score, SubmitScoreToDBHandler onCompleteCallback, bool isRetry)
        {
	        // A failure on a first attempt goes to the resolver. A resolved error triggers one
	        // retry whose result, success or not, reaches onCompleteCallback directly because
	        // isRetry is true, so retries cannot chain.
	        SubmitScoreToDBHandler requestCompleted = delegate(bool success, RequestError error, UserScore newUserScore)
	        {
		        if (success || isRetry)
		        {
			        onCompleteCallback(success, error, newUserScore);
		        }
		        else
		        {
			        weaveRequestErrorResolver.ResolveError(error, (resolveSuccess) =>
			        {
				        if (resolveSuccess)
				        {
					        PerformSubmitScore(tableID, score, onCompleteCallback, true);
				        }
				        else
				        {
					        onCompleteCallback(success, error, newUserScore);
				        }
			        });
		        }
	        };
	        PerformSubmitScoreRequest(tableID, score, requestCompleted);
        }

        private void PerformSubmitScoreRequest(string tableID, int score, SubmitScoreToDBHandler onCompleteCallback)
        {
            // Posts the score as form field "value" to leaderboards/{tableID}/scores, passing
            // false in the position where the retrieve path passes its login requirement.
            LoggedWWWForm form = new LoggedWWWForm();
            form.AddField("value", score);
            weaveRequestService.PerformRequest("leaderboards/" + tableID + "/scores", false, (result) => { ProcessSubmitScoreRequestResult(result, onCompleteCallback); }, form);

        }

        private void ProcessSubmitScoreRequestResult(WeaveRequestResult result, SubmitScoreToDBHandler onCompleteCallback)
        {
            if (result.Error != null)
            {
                onCompleteCallback(false, result.Error, null);
            }
            else
            {
                // A successful reply is read as a "data" object holding rank, score and a user
                // object. A missing rank or score becomes -1, which LeaderboardBar shows as "# ?"
                // for the rank. The user is stored with IsYou set to TRUE.
                DataContainer dataContainer = DataContainerJSONSerializer.Deserialize(result.ResponseText);

                DataContainer data = dataContainer.GetDataContainer("data");

                int rank = data.GetInt("rank", -1);
				int value = data.GetInt("score", -1);

				DataContainer user = data.GetDataContainer("user");
                string id = user.GetInt("id", -1).ToString();
                string name = user.GetString("username");
                string picture = user.GetString("picture");

                IUser scoreUser = userService.UpdateOrCreateUser(id, name, picture, "", "", "", -1, UserBoolValue.TRUE);
                UserScore newUserScore = new UserScore(scoreUser, value, rank);
                onCompleteCallback(true, null, newUserScore);
            }
        }

        protected override void PerformRetrieveScores(string tableID, RetrieveScoreHandler onCompleteCallback, bool includeScoresNearPlayer = true, bool friendsOnly = false, int limit = 10, int startRank = 1, System.DateTime? fromDate = null, System.DateTime? toDate = null)
        {
	        PerformRetrieveScoresImpl(tableID, onCompleteCallback, includeScoresNearPlayer, friendsOnly, limit, startRank, fromDate, toDate, false);
        }

        private void PerformRetrieveScoresImpl(string tableID, RetrieveScoreHandler onCompleteCallback, bool includeScoresNearPlayer, bool friendsOnly, int limit, int startRank, System.DateTime? fromDate, System.DateTime? toDate, bool isRetry)
        {
	        // Same single-retry wrapper as the submit path, applied to the retrieve coroutine's
	        // callback.
	        RetrieveScoreHandler onRetrieveScoreCallback = delegate(bool success, RequestError error, HighscoreData score)
	        {
		        if (success || isRetry)
		        {
			        onCompleteCallback(success, error, score);
		        }
		        else
		        {
			        weaveRequestErrorResolver.ResolveError(error, (resolveSuccess) =>
			        {
				        if (resolveSuccess)
				        {
					        PerformRetrieveScoresImpl(tableID, onCompleteCallback, includeScoresNearPlayer, friendsOnly, limit, startRank, fromDate, toDate, true);
				        }
				        else
				        {
					        onCompleteCallback(success, error, score);
				        }
			        });
		        }
	        };
            coroutineService.StartCoroutine(PerformRetrieveScoresRequest(tableID, onRetrieveScoreCallback, includeScoresNearPlayer, friendsOnly, limit, startRank, fromDate, toDate), this, "WeaveScoreServer.PerformRetrieveScores");
        }

        /// <summary>
        /// Runs as a coroutine under the coroutine service. It reports failure with no data when
        /// any request errors, and otherwise success with the assembled HighscoreData.
        /// </summary>
        private IEnumerator PerformRetrieveScoresRequest(string tableID, RetrieveScoreHandler onCompleteCallback, bool includeScoresNearPlayer = true, bool friendsOnly = false, int limit = 10, int startRank = 1, System.DateTime? fromDate = null, System.DateTime? toDate = null)
        {
            // Query parameters are appended with a trailing & so each later one can follow
            // directly. Dates become Unix timestamps, and startRank turns into an offset:
            // startRank 11 gives skip=10.
            string url = "leaderboards/" + tableID + "/scores?";
            if (fromDate != null)
            {
                url = url + "from=" + ((System.DateTime)fromDate).DateTimeToUnixTimeStamp() + "&";
            }
            if (toDate != null)
            {
                url = url + "to=" + ((System.DateTime)toDate).DateTimeToUnixTimeStamp() + "&";
            }
            if (friendsOnly)
            {
                url = url + "relations=1&";
            }
            if (startRank > 1)
            {
                url = url + "skip=" + (startRank - 1) + "&";
            }
            // Friends-only lists and lists around the player both make a logged-in request.
            bool requiresLogin = friendsOnly ? true : includeScoresNearPlayer;

            UserScore yourScore = null;
            List<UserScore> top = new List<UserScore>();
            List<UserScore> better = new List<UserScore>();
            List<UserScore> worse = new List<UserScore>();

            List<DataContainer> allScores = new List<DataContainer>();

            string finalURL = url + "limit=" + limit;

            DataContainer data = null;

            //Get max leaderboard
            DataContainer[] scores = null;
            // Collects pages until limit entries are gathered or the reply has no next_page_url.
            // Each whole page is added, so top can end with more than limit entries.
            while (allScores.Count < limit)
            {
                WeaveRequestResult result = null;
                weaveRequestService.PerformRequest(finalURL, requiresLogin, (requestResult) => result = requestResult);
                // The request completes through its callback, so the coroutine yields one frame at
                // a time until result is set. An error ends the coroutine after reporting failure.
                while (result == null)
                {
                    yield return null;
                }
                if (result.Error != null)
                {
                    onCompleteCallback(false, result.Error, null);
                    yield break;
                }

                data = DataContainerJSONSerializer.Deserialize(result.ResponseText);
                scores = data.GetDataContainerArray("data");
	            if (scores != null)
	            {
		            allScores.AddRange(scores);
	            }

	            if (allScores.Count < limit && data.GetString("next_page_url", "") != "")
                {
                    // Follows the server's next page URL with the limit appended again.
                    finalURL = data.GetString("next_page_url", "") + "&limit=" + limit;
                    result = null;
                    weaveRequestService.PerformRequest(finalURL, requiresLogin, (requestResult) => result = requestResult);
                }
                else
                {
                    break;
                }
            }

	        if (allScores != null)
	        {
		        foreach (DataContainer container in allScores)
		        {
			        // Missing rank or score fields read as -1, and a missing user ID as "-1".
			        int rank = container.GetInt("rank", -1);
			        int value = container.GetInt("score", -1);

			        DataContainer user = container.GetDataContainer("user");
                    int userId = user.GetInt("id", -1);
			        string id = userId.ToString();
			        string name = user.GetString("username", "");
			        string picture = user.GetString("picture", "");

			        // IsYou is TRUE when the entry's ID equals the cached current user's, FALSE
			        // otherwise, and UNKNOWN when no current user is cached. The next flag is TRUE
			        // for every other user in a friends-only list.
			        IUser scoreUser = userService.UpdateOrCreateUser(id, name, picture, "", "", "", -1, (userService.GetCachedCurrentUser() == null) ? UserBoolValue.UNKNOWN : (userService.GetCachedCurrentUser().ID == id) ? UserBoolValue.TRUE : UserBoolValue.FALSE, friendsOnly && userService.GetCachedCurrentUser()?.ID != id ? UserBoolValue.TRUE : UserBoolValue.UNKNOWN, UserBoolValue.UNKNOWN);
			        UserScore userScore = new UserScore(scoreUser, value, rank);
			        if (scoreUser.IsYou == UserBoolValue.TRUE)
			        {
				        yourScore = userScore;
			        }

			        top.Add(userScore);
		        }
	        }

            //If include scores near player, generate list of better and users near user score
	        if (includeScoresNearPlayer)
	        {
		        // The near-player window uses half the limit rounded up and clamped to 10, added
		        // to the filters built above instead of the limit: limit 10 gives range=5, and
		        // limit 25 gives range=10.
		        int range = Mathf.CeilToInt(limit*0.5f);
		        finalURL = url + "range=" + Mathf.Clamp(range, 0, 10);
		        WeaveRequestResult result = null;
		        weaveRequestService.PerformRequest(finalURL, requiresLogin, (requestResult) => result = requestResult);
		        while (result == null)
		        {
			        yield return null;
		        }
		        if (result.Error != null)
		        {
			        onCompleteCallback(false, result.Error, null);
			        yield break;
		        }

		        data = DataContainerJSONSerializer.Deserialize(result.ResponseText);
		        scores = data.GetDataContainerArray("data");
		        if (scores != null)
		        {
			        // Entries before the player go into better and entries after it into worse; if
			        // the player is not in the reply, every entry lands in better.
			        bool foundYou = false;
			        foreach (DataContainer container in scores)
			        {
				        int rank = container.GetInt("rank", -1);
				        int value = container.GetInt("score", -1);

				        DataContainer user = container.GetDataContainer("user");
                        int userId = user.GetInt("id", -1);
                        string id = userId.ToString();
				        string name = user.GetString("username", "");
				        string picture = user.GetString("picture", "");

				        IUser scoreUser = userService.UpdateOrCreateUser(id, name, picture, "", "", "", -1, (userService.GetCachedCurrentUser() == null) ? UserBoolValue.UNKNOWN : (userService.GetCachedCurrentUser().ID == id) ? UserBoolValue.TRUE : UserBoolValue.FALSE, friendsOnly && userService.GetCachedCurrentUser()?.ID != id ? UserBoolValue.TRUE : UserBoolValue.UNKNOWN);
				        UserScore userScore = new UserScore(scoreUser, value, rank);
				        if (scoreUser.IsYou == UserBoolValue.TRUE)
				        {
					        yourScore = userScore;
					        foundYou = true;
				        }
				        else if (foundYou == false)
				        {
					        better.Add(userScore);
				        }
				        else
				        {
					        worse.Add(userScore);
				        }

			        }
		        }
	        }

            // total comes from the last reply parsed: the near-player reply when that request ran,
            // and the last page otherwise.
            HighscoreData returnData = new HighscoreData(tableID, yourScore, top.ToArray(), better.ToArray(), worse.ToArray(), limit, startRank, friendsOnly, data.GetInt("total", -1));
            onCompleteCallback(true, null, returnData);
        }
    }
}
