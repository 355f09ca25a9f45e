/*
 * Keeps the client's list of tournaments and their timed leaderboards in step with the Weave
 * backend. At construction it loads the stored list, then refreshes it from the server, saves it
 * after each change and re-evaluates every tournament once a second on a coroutine. Each request
 * goes through the same chain: a retry wrapper that asks the error resolver once before giving up,
 * then a request builder, then a result processor that parses the reply, merges it by ID with the
 * known tournaments and replaces the array. Lifecycle events from each tournament are relayed
 * through listeners, which move from the old array to the new one on every replacement. The
 * tournaments array and the two active-or-available caches are shared state, and UpdateTournaments
 * rebuilds the caches after each replacement.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Sticky.Utils.Score;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
    /// <summary>
    /// There is no separate start call: the constructor loads saved data, starts the update loop
    /// and issues the first retrieval.
    /// </summary>
    public class TournamentService : IService
    {
        public delegate void TournamentsRetrievedHandler(bool success, RequestError error);
        public delegate void PayEntryFeeCallback(string tournamentID, string leaderboardID, bool success, RequestError error);
        public delegate void EntryFeePaidHandler(string tournamentID);
        public delegate void TournamentEndedHandler(Tournament Tournament, bool playerParticipated);
        public event TournamentsRetrievedHandler TournamentsRetrievedEvent;
        public event Action<Tournament> TournamentReadyEvent;
        public event Action<Tournament> TournamentStartedEvent;
        public event TournamentEndedHandler TournamentEndedEvent;
        public event Action<Tournament, TimedLeaderboardConfigData> LeaderboardOpenedEvent;
        public event Action<Tournament, TimedLeaderboardConfigData> LeaderboardClosedEvent;
        /// <summary>
        /// Starts with an empty handler, so it can be raised at 376 and 381 without a null check.
        /// The other events are null-checked in their dispatch helpers.
        /// </summary>
        public event EntryFeePaidHandler EntryFeePaidEvent = delegate(string a){ };

        /// <summary>
        /// These error types are reported to pay callbacks in a RequestError. ALREADY_PAID is also
        /// checked at 228 so that such a failure skips the resolver.
        /// </summary>
        public const string INVALID_TOURNAMENT = "INVALID_TOURNAMENT";
        public const string INVALID_LEADERBOARD = "INVALID_LEADERBOARD";
        public const string NO_AVAILABLE_LEADERBOARD = "NO_AVAILABLE_LEADERBOARD";
        public const string ALREADY_PAID = "ALREADY_PAID";

        /// <summary>
        /// Holds every known tournament. It is replaced as a whole at 475 rather than changed in
        /// place, so a caller holding the old array keeps a stale snapshot.
        /// </summary>
        private Tournament[] tournaments;
        /// <summary>
        /// Rebuilt by UpdateTournaments every second and after each retrieval, so readers see a
        /// view at most about a second old.
        /// </summary>
        private Tournament[] activeOrAvailableTournaments;
        private TimedLeaderboardConfigData[] activeOrAvailableLeaderboards;
        /// <summary>
        /// Set once a reply with a "data" key is processed, and never reset to false.
        /// </summary>
        private bool hasRetrievedTournaments;
        private readonly WeaveRequestErrorResolver weaveRequestErrorResolver;
        private readonly Score.LeaderboardConfigurationService leaderboardConfigurationService;
        private readonly LocalDataManager localDataManager;
        private readonly DataPacket tournamentData;
        private readonly CoroutineService coroutineService;
        private readonly ScoreService scoreService;
        private readonly RuleService ruleService;
        private readonly WeaveRequestService weaveRequestService;
        private string secureKey;
        private string[] filterTags;
        private int configVersion;
        /// <summary>
        /// Blocks overlapping full retrievals. It is set in PerformRetrieveTournaments and cleared
        /// only in FinishRetrieveTournaments, so it stays true through the resolver and retry.
        /// </summary>
        private bool isRetrievingTournaments;
        /// <summary>
        /// Callers that ask for a retrieval while one is running are queued here. All of them fire
        /// once that retrieval finishes.
        /// </summary>
        private List<TournamentsRetrievedHandler> retrieveTournamentsCallbacks = new List<TournamentsRetrievedHandler>();

        public Tournament[] Tournaments { get { return this.tournaments; } }
        public Tournament[] ActiveOrAvailableTournaments { get { return this.activeOrAvailableTournaments; } }
        public TimedLeaderboardConfigData[] ActiveOrAvailableLeaderboards { get { return this.activeOrAvailableLeaderboards; } }
        public bool HasRetrievedTournaments { get { return this.hasRetrievedTournaments; } }

        /// <summary>
        /// Sets how many days back the retrieval window starts, and defaults to 0. For example, a
        /// rule value of 7 gives a "from" of now minus 7 days.
        /// </summary>
        private int fromDays {
            get { return this.ruleService.GetIntRule("TournamentReceiveAmountOfDaysFrom", 0).Value; }
        }

        /// <summary>
        /// A value of 0 or less leaves the upper bound null, so the request carries no "to"
        /// parameter.
        /// </summary>
        private int toDays {
            get { return this.ruleService.GetIntRule("TournamentReceiveAmountOfDaysTo", 0).Value; }
        }
        #region PublicFunctions

        /// <summary>
        /// The fields are assigned first because the loader reads filterTags and UpdateTournaments
        /// reads tournaments. Stored data is loaded and the caches are built before the network
        /// request, so the public arrays are filled before any reply arrives.
        /// </summary>
        public TournamentService(LocalDataManager localDataManager, Score.LeaderboardConfigurationService leaderboardConfigurationService, DataPacket tournamentData,  CoroutineService coroutineService, ScoreService scoreService, RuleService ruleService, WeaveRequestService weaveRequestService, WeaveRequestErrorResolver weaveRequestErrorResolver, string[] filterTags, int configVersion)
        {
            this.localDataManager = localDataManager;
            this.tournamentData = tournamentData;
            this.coroutineService = coroutineService;
            this.scoreService = scoreService;
            this.leaderboardConfigurationService = leaderboardConfigurationService;
            this.ruleService = ruleService;
            this.weaveRequestService = weaveRequestService;
            this.weaveRequestErrorResolver = weaveRequestErrorResolver;
            this.filterTags = filterTags;
            this.configVersion = configVersion;
            
            // Reads the list written by Save under the same "tournaments" key.
            DataContainer[] tournamentContainers = this.tournamentData.GetDataContainerArray("tournaments", new DataContainer[0], false);
            this.tournaments = LoadTournamentsFromDataContainer(tournamentContainers);
                        
            this.UpdateTournaments();
            // The coroutine is registered with this instance and a name derived from the type
            // name.
            this.coroutineService.StartCoroutine(UpdateTournamentsLoop(), this, this.GetType().Name + ".UpdateTournaments");
            this.scoreService.ScoreRetrievedEvent += OnScoreRetrievedEvent;
            // The first retrieval has no callback, so its outcome reaches callers only through
            // TournamentsRetrievedEvent.
            this.RetrieveTournaments();
        }

        /// <summary>
        /// Does a linear scan and returns the first tournament with a matching ID, or null.
        /// AttemptPayEntryFee maps null to INVALID_TOURNAMENT.
        /// </summary>
        public Tournament GetTournament(string tournamentID)
        {
            foreach (Tournament tournament in tournaments)
            {
                if (tournament.ID == tournamentID)
                {
                    return tournament;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first tournament whose Leaderboards collection contains the given object, or
        /// null.
        /// </summary>
        public Tournament GetTournament(TimedLeaderboardConfigData leaderboard)
        {
            foreach(Tournament tournament in this.tournaments)
            {
                if (tournament.Leaderboards.Contains(leaderboard))
                {
                    return tournament;
                }
            }
            return null;
        }

        /// <summary>
        /// The callback is queued before the in-flight check, so a caller arriving mid-request
        /// still receives that request's result. The window comes from the rules at call time. For
        /// example, fromDays 7 and toDays 0 sends "from" only.
        /// </summary>
        public void RetrieveTournaments(TournamentsRetrievedHandler callback = null)
        {
            if (callback != null)
            {
                this.retrieveTournamentsCallbacks.Add(callback);
            }

            // A second call while a request is in flight sends nothing new. Only its callback is
            // queued.
            if (this.isRetrievingTournaments)
            {
                return;
            }

            DateTime fromDate = DateTime.UtcNow.AddDays(-Convert.ToDouble(this.fromDays));
            DateTime? toDate = null;
            if (this.toDays > 0)
            {
                toDate = DateTime.UtcNow.AddDays(Convert.ToDouble(this.toDays));
            }

            this.PerformRetrieveTournaments(false, fromDate, toDate);
        }

        /// <summary>
        /// Validates locally in a fixed order and reports the first failure to the callback
        /// synchronously, without any request. For example, a known tournament whose available
        /// leaderboard has a different ID yields INVALID_LEADERBOARD. Only when every check passes
        /// does a pay request go out.
        /// </summary>
        public void AttemptPayEntryFee(PayEntryFeeCallback callback, string tournamentID, string leaderboardID)
        {
            Tournament tournament = GetTournament(tournamentID);
            if (tournament == null)
            {
                callback.Invoke(tournamentID, leaderboardID, false, new RequestError(TournamentService.INVALID_TOURNAMENT));
                return;
            }

            if (tournament.AvailableLeaderboard == null)
            {
                callback.Invoke(tournamentID, leaderboardID, false, new RequestError(TournamentService.NO_AVAILABLE_LEADERBOARD));
                return;
            }

            if (tournament.AvailableLeaderboard.LeaderboardID != leaderboardID)
            {
                callback.Invoke(tournamentID, leaderboardID, false, new RequestError(TournamentService.INVALID_LEADERBOARD));
                return;
            }

            // A leaderboard already flagged as paid locally never triggers a second pay request.
            if (tournament.AvailableLeaderboard.EntryFeePaid)
            {
                callback.Invoke(tournamentID, leaderboardID, false, new RequestError(TournamentService.ALREADY_PAID));
                return;
            }

            PerformPayEntryFee(callback, tournamentID, leaderboardID, false);
        }

        /// <summary>
        /// Fetches one tournament over a given window. It bypasses the in-flight flag and the
        /// callback queue, and it does not raise TournamentsRetrievedEvent, so only the given
        /// callback learns the outcome.
        /// </summary>
        public void RetrieveTournamentDataByDate(string tournamentID, DateTime fromDate, DateTime toDate, TournamentsRetrievedHandler callback)
        {
            this.PerformRetrieveTournamentDataByDate(tournamentID, fromDate, toDate, callback, false);
        }
        #endregion

        #region PerformRequest
        /// <summary>
        /// A first failure is handed to the resolver. If the resolver succeeds, the request is sent
        /// once more with isRetry true, and that attempt's outcome goes straight to the callback.
        /// This allows at most two requests per call.
        /// </summary>
        private void PerformRetrieveTournamentDataByDate(string tournamentID, DateTime fromDate, DateTime toDate, TournamentsRetrievedHandler callback, bool isRetry)
        {
            TournamentsRetrievedHandler retryCallback = delegate (bool success, RequestError error)
            {
                if (success || isRetry)
                {
                    callback(success, error);
                }
                else
                {
                    this.weaveRequestErrorResolver.ResolveError(error, delegate (bool resolveSuccess)
                    {
                        if (resolveSuccess)
                        {
                            this.PerformRetrieveTournamentDataByDate(tournamentID, fromDate, toDate, callback, true);
                        }
                        else
                        {
                            callback(success, error);
                        }
                    });
                }
            };
            this.PerformRetrieveTournamentByDateRequest(tournamentID, fromDate, toDate, retryCallback);
        }

        /// <summary>
        /// The window is captured by the closure, so a retry reuses the same from and to dates even
        /// if the rules have changed in the meantime.
        /// </summary>
        private void PerformRetrieveTournaments(bool isRetry, DateTime? fromDate = null, DateTime? toDate = null)
        {
            this.isRetrievingTournaments = true;

            TournamentsRetrievedHandler retryCallback = delegate (bool success, RequestError error)
            {
                if (success || isRetry)
                {
                    this.FinishRetrieveTournaments(success, error);
                }
                else
                {
                    this.weaveRequestErrorResolver.ResolveError(error, delegate (bool resolveSuccess)
                    {
                        if (resolveSuccess)
                        {
                            this.PerformRetrieveTournaments(true, fromDate, toDate);
                        }
                        else
                        {
                            this.FinishRetrieveTournaments(success, error);
                        }
                    });
                }
            };
            this.PerformRetrieveTournamentsRequest(retryCallback, fromDate, toDate);
        }

        /// <summary>
        /// Uses the same two-attempt pattern, but an ALREADY_PAID error skips the resolver. The
        /// caller's own IDs are passed back rather than the ones the inner callback receives. A
        /// failure here always carries result.Error from 367, so error is non-null when it is read.
        /// </summary>
        private void PerformPayEntryFee(PayEntryFeeCallback callback, string tournamentID, string leaderboardID, bool isRetry)
        {
            PayEntryFeeCallback retryCallback = delegate(string callbackTournamentID, string callbackLeaderboardID, bool success, RequestError error)
            {
                if (success || isRetry || error.ErrorType == TournamentService.ALREADY_PAID)
                {
                    callback(tournamentID, leaderboardID, success, error);
                }
                else
                {
                    this.weaveRequestErrorResolver.ResolveError(error, delegate (bool resolveSuccess)
                    {
                        if (resolveSuccess)
                        {
                            this.PerformPayEntryFee(callback, tournamentID, leaderboardID, true);
                        }
                        else
                        {
                            callback(tournamentID, leaderboardID, success, error);
                        }
                    });
                }
            };
            this.PerformPayEntryFeeRequest(tournamentID, leaderboardID, retryCallback);
        }
        #endregion


        #region PrivateHelperFunctions
        /// <summary>
        /// Copies the total from a fetched score onto every leaderboard with the same ID, across
        /// all tournaments, so an ID shared by several tournaments updates each of them.
        /// </summary>
        private void OnScoreRetrievedEvent(HighscoreData score)
        {
            foreach(Tournament tournament in this.tournaments)
            {
                foreach(TimedLeaderboardConfigData leaderboard in tournament.Leaderboards)
                {
                    if (leaderboard.LeaderboardID == score.LeaderboardID)
                    {
                        leaderboard.SetParticipants(score.Total);
                    }
                }
            }
        }

        /// <summary>
        /// The flag is cleared before anything is notified, so a handler may start a new retrieval.
        /// The event fires before the queued callbacks. The queue is copied and cleared first, so
        /// callbacks added during the loop wait for the next retrieval instead of changing the list
        /// being iterated.
        /// </summary>
        private void FinishRetrieveTournaments(bool success, RequestError error)
        {
            this.isRetrievingTournaments = false;
            this.DispatchTournamentsRetrievedEvent(success, error);

            List<TournamentsRetrievedHandler> callbacks = new List<TournamentsRetrievedHandler>(this.retrieveTournamentsCallbacks);
            this.retrieveTournamentsCallbacks.Clear();
            foreach (TournamentsRetrievedHandler callback in callbacks)
            {
                callback(success, error);
            }
        }

        /// <summary>
        /// Loops forever, and ends only if the coroutine service stops it. The first tick comes one
        /// second after construction, because the constructor already ran one update.
        /// </summary>
        private IEnumerator UpdateTournamentsLoop()
        {
            while (true)
            {
                yield return new WaitForSeconds(1.0f);
                this.UpdateTournaments();
            }
        }

        /// <summary>
        /// Every tournament is evaluated against the same timestamp. Tournament.Update may raise
        /// lifecycle events, which the listeners relay. The caches are rebuilt only after all
        /// updates.
        /// </summary>
        private void UpdateTournaments()
        {
            DateTime now = DateTime.UtcNow;
            foreach(Tournament tournament in this.tournaments)
            {
                tournament.Update(now);
            }

            this.activeOrAvailableTournaments = this.GetActiveOrAvailableTournaments().ToArray();
            this.activeOrAvailableLeaderboards = this.GetActiveOrAvailableLeaderboards().ToArray();
        }

        /// <summary>
        /// Collects the non-null ActiveOrAvailableLeaderboard of each tournament, in array order.
        /// It returns an empty list when tournaments is null.
        /// </summary>
        private List<TimedLeaderboardConfigData> GetActiveOrAvailableLeaderboards()
        {
            List<TimedLeaderboardConfigData> activeOrAvailableLeaderboards = new List<TimedLeaderboardConfigData>();
            if (this.Tournaments != null)
            {
                foreach (Tournament tournament in this.Tournaments)
                {
                    if (tournament.ActiveOrAvailableLeaderboard != null)
                    {
                        activeOrAvailableLeaderboards.Add(tournament.ActiveOrAvailableLeaderboard);
                    }
                }
            }
            return activeOrAvailableLeaderboards;
        }

        /// <summary>
        /// Uses the same filter and order as GetActiveOrAvailableLeaderboards. While
        /// ActiveOrAvailableLeaderboard is unchanged between the two calls, index i of both caches
        /// refers to the same tournament.
        /// </summary>
        private List<Tournament> GetActiveOrAvailableTournaments()
        {
            List<Tournament> activeOrAvailableTournaments = new List<Tournament>();
            if (this.Tournaments != null)
            {
                foreach (Tournament tournament in this.Tournaments)
                {
                    if (tournament.ActiveOrAvailableLeaderboard != null)
                    {
                        activeOrAvailableTournaments.Add(tournament);
                    }
                }
            }
            return activeOrAvailableTournaments;
        }
        #endregion

        #region WebRequest
        /// <summary>
        /// Builds a path such as "tournaments/T1/leaderboards/L2/pay" and sends a form whose single
        /// "value" field holds the text "null".
        /// </summary>
        private void PerformPayEntryFeeRequest(string tournamentID, string leaderboardID, PayEntryFeeCallback callback)
        {
            string requestURL = "tournaments/" + tournamentID + "/leaderboards/" + leaderboardID + "/pay";
            LoggedWWWForm form = new LoggedWWWForm();
            form.AddField("value", "null");
            this.weaveRequestService.PerformRequest(requestURL, true, delegate(WeaveRequestResult result)
            {
                this.ProcessPayEntryFeeRequestResult(result, tournamentID, leaderboardID, callback);
            }, form);
        }

        /// <summary>
        /// Handles three outcomes. An INVALID_STATE error is reported as success: the leaderboard
        /// is marked paid with its second flag true, the list is saved, and the callback gets
        /// ALREADY_PAID without EntryFeePaidEvent. Any other error is passed on as a failure for
        /// the retry wrapper. On success the leaderboard is marked paid with its second flag false,
        /// saved, and the event raised.
        /// </summary>
        private void ProcessPayEntryFeeRequestResult(WeaveRequestResult result, string tournamentID, string leaderboardID, PayEntryFeeCallback callback)
        {
            Tournament tournament = null;
            // Because success is true in this branch, the retry wrapper at 228 passes the result
            // through without calling the resolver.
            if (result.Error != null && result.Error.ErrorType == "INVALID_STATE")
            {
                tournament = this.GetTournament(tournamentID);
                if (tournament != null && tournament.GetLeaderboard(leaderboardID) != null)
                {
                    tournament.GetLeaderboard(leaderboardID).SetEntryPaid(true, true);
                    this.Save();
                    callback(tournamentID, leaderboardID, true, new RequestError(TournamentService.ALREADY_PAID, result));
                }
                else
                {
                    callback(tournamentID, leaderboardID, true, new RequestError(TournamentService.NO_AVAILABLE_LEADERBOARD, result));
                }
                return;
            }

            if (result.Error != null)
            {
                callback(tournamentID, leaderboardID, false, result.Error);
                return;
            }

            tournament = this.GetTournament(tournamentID);
            if (tournament != null && tournament.GetLeaderboard(leaderboardID) != null)
            {
                tournament.GetLeaderboard(leaderboardID).SetEntryPaid(true, false);
                this.Save();
                this.EntryFeePaidEvent(tournamentID);
                callback(tournamentID, leaderboardID, true, null);
            }
            else
            {
                this.EntryFeePaidEvent(tournamentID);
                callback(tournamentID, leaderboardID, true, new RequestError(TournamentService.NO_AVAILABLE_LEADERBOARD, result));
            }
        }

        /// <summary>
        /// Produces a URL such as
        /// "tournaments/T1?from=&lt;unix&gt;&amp;to=&lt;unix&gt;&amp;version=3&amp;". Both bounds
        /// are always present here, and the trailing "&amp;" is left in place.
        /// </summary>
        private void PerformRetrieveTournamentByDateRequest(string tournamentID, DateTime fromDate, DateTime toDate, TournamentsRetrievedHandler callback)
        {
            string requestURL = "tournaments/" + tournamentID + "?";
            requestURL += "from=" + DateTimeExtensions.DateTimeToUnixTimeStamp(fromDate) + "&";
            requestURL += "to=" + DateTimeExtensions.DateTimeToUnixTimeStamp(toDate) + "&";

            // A configVersion of -1 means no version parameter is sent. The same rule applies at
            // 416.
            if (this.configVersion != -1)
            {
                requestURL += "version=" + this.configVersion + "&";
            }

            this.weaveRequestService.PerformRequest(requestURL, false, delegate (WeaveRequestResult result)
            {
                this.ProcessRetrieveTournamentsRequestResult(result, fromDate, toDate, callback, tournamentID);
            });
        }

        /// <summary>
        /// Each bound is optional. Calls from RetrieveTournaments always include "from", because
        /// fromDate is always set there.
        /// </summary>
        private void PerformRetrieveTournamentsRequest(TournamentsRetrievedHandler callback, DateTime? fromDate = null, DateTime? toDate = null)
        {
            string requestURL = "tournaments?";
            if (fromDate != null)
            {
                requestURL += "from=" + DateTimeExtensions.DateTimeToUnixTimeStamp(fromDate.Value) + "&";
            }
            if (toDate != null)
            {
                requestURL += "to=" + DateTimeExtensions.DateTimeToUnixTimeStamp(toDate.Value) + "&";
            }


            if (configVersion != -1)
            {
                requestURL += "version=" + configVersion + "&";
            }

            this.weaveRequestService.PerformRequest(requestURL, false, delegate(WeaveRequestResult result)
            {
                this.ProcessRetrieveTournamentsRequestResult(result, fromDate, toDate, callback);
            });
        }

        /// <summary>
        /// A null singleTournamentID means the reply holds the full list. Otherwise only that
        /// tournament is replaced, and all others are kept.
        /// </summary>
        private void ProcessRetrieveTournamentsRequestResult(WeaveRequestResult result, DateTime? fromDate, DateTime? toDate, TournamentsRetrievedHandler callback, string singleTournamentID = null)
        {
            if (result.Error != null)
            {
                callback(false, result.Error);
                return;
            }


            DataContainer returnedData = DataContainerJSONSerializer.Deserialize(result.ResponseText);
            // A reply without "data" still counts as success. The list, hasRetrievedTournaments
            // and the saved data are left untouched.
            if (!returnedData.ContainsKey("data"))
            {
                callback(true, null);
                return;
            }
            this.hasRetrievedTournaments = true;


            // If "data" is present but not an array, the merge is skipped, though the list is
            // still saved and the caches rebuilt.
            IDataContainer[] returnData = returnedData.GetDataContainerArray("data", null, false);
            if (returnData != null)
            {
                // Missing bounds are widened to MinValue and MaxValue, so leaderboard pruning
                // during parsing sees a full range.
                List<Tournament> newTournaments = this.ParseTournamentReturnData(returnData, fromDate.HasValue ? fromDate.Value : DateTime.MinValue, toDate.HasValue ? toDate.Value : DateTime.MaxValue);
                
                // Any known tournament that is not in the fresh list (by Contains, which compares
                // references) has its pending score submissions cancelled. Tournaments kept
                // through the merge above are the same objects, so they are not cancelled. A
                // single-tournament reply only affects the requested tournament.
                foreach(Tournament tournament in this.tournaments)
                {
                    if (!newTournaments.Contains(tournament) && (singleTournamentID == null || tournament.ID == singleTournamentID))
                    {
                        foreach(TimedLeaderboardConfigData leaderboard in tournament.Leaderboards)
                        {
                            this.scoreService.CancelScoreSubmission(leaderboard.LeaderboardID);
                        }
                    }
                }
                // Keeps known tournaments that the server could not have returned because they lie
                // wholly outside the window. A known tournament that overlaps the window but is
                // absent from the reply is dropped. For example, with "from" set to now minus 7
                // days and no "to", a tournament that ended 10 days ago survives, while one that
                // ended 2 days ago and was not returned is removed.
                if (fromDate != null || toDate != null)
                {
                    DateTime min = fromDate == null ? DateTime.MinValue : fromDate.Value;
                    DateTime max = toDate == null ? DateTime.MaxValue : toDate.Value;
                    newTournaments = this.AddExistingTournamentsOutsideDateRange(newTournaments, this.tournaments.Where(t => singleTournamentID == null || t.ID == singleTournamentID), min, max);
                }
                if (singleTournamentID != null)
                {
                    // For a single-tournament reply, every other tournament carries over as the
                    // same object.
                    newTournaments.AddRange(this.tournaments.Where(t => t.ID != singleTournamentID && !newTournaments.Contains(t)).ToList());
                }
                // Listeners are detached from the old array before being attached to the new one.
                // Because SetTournamentListeners removes before it adds, a tournament in both
                // arrays ends with exactly one subscription per event.
                this.SetTournamentListeners(this.tournaments, false);
                this.tournaments = newTournaments.ToArray();
                this.SetTournamentListeners(this.tournaments, true);
            }

            this.Save();
            this.UpdateTournaments();
            callback(true, null);
        }

        /// <summary>
        /// Turns each returned tournament into a Tournament object. An entry is skipped when its
        /// tag is filtered out or either of its enum types fails to parse. Its leaderboards are
        /// built and registered with the configuration service, and the entry is then merged by ID
        /// into any existing object.
        /// </summary>
        private List<Tournament> ParseTournamentReturnData(IDataContainer[] returnData, DateTime fromDate, DateTime toDate)
        {
            List<Tournament> tournaments = new List<Tournament>();
            foreach (DataContainer dataContainer in returnData)
            {
                DataContainer metaData = dataContainer.GetDataContainer("meta", null, true);
                string tournamentID = dataContainer.GetString("id", string.Empty);

                string tag = metaData.GetString("tag", null);
                // Here, with an empty filterTags, any tagged tournament is skipped and only
                // untagged ones are kept. The loader at 686 instead keeps all tournaments when
                // filterTags is empty.
                if (!string.IsNullOrEmpty(tag) && !filterTags.Contains(tag))
                {
                    continue;
                }
                
                string startAt = dataContainer.GetString("starting_at", string.Empty);
                DateTime startDate;
                // A missing or unparsable value leaves default(DateTime). A parsed value with a
                // zone offset comes back in local time by default, and the ToUniversalTime call
                // turns it back into UTC.
                DateTime.TryParse(startAt, out startDate);
                startDate = startDate.ToUniversalTime();

                string endAt = dataContainer.GetString("ending_at", string.Empty);
                DateTime endDate;
                DateTime.TryParse(endAt, out endDate);
                endDate = endDate.ToUniversalTime();

                // A missing capacity becomes -1, and the same sentinel is used for the repeat
                // size, duration size and attempts below.
                int capacity = dataContainer.GetInt("capacity", -1);

                int repeatSize = dataContainer.GetInt("tournament_repeat_size", -1);
                string repeatTypeString = dataContainer.GetString("tournament_repeat_type", string.Empty);
                // Enum.Parse throws on an empty or unknown value, so a tournament missing its
                // repeat type is skipped.
                SpanType repeatType;
                try
                {
                    repeatType = (SpanType)Enum.Parse(typeof(SpanType), repeatTypeString);
                }
                catch (ArgumentException)
                {
                    continue;
                }

                int leaderboardDurationSize = dataContainer.GetInt("leaderboard_duration_size", -1);
                string leaderboardDurationTypeString = dataContainer.GetString("leaderboard_duration_type", string.Empty);

                LeaderboardIterationType leaderboardDurationType;
                try
                {
                    leaderboardDurationType = (LeaderboardIterationType)Enum.Parse(typeof(LeaderboardIterationType), leaderboardDurationTypeString);
                }
                catch (ArgumentException)
                {
                    continue;
                }

                int attempts = dataContainer.GetInt("attempts", -1);

                List<RangedReward> tmp_rangeRewards = new List<RangedReward>();
                DataContainer[] rangesList = dataContainer.GetDataContainerArray("ranges", null, false);
                if (rangesList != null && rangesList.Length > 0)
                {
                    foreach (DataContainer range in rangesList)
                    {
                        // The range type is parsed without regard to case, unlike the repeat and
                        // duration types above.
                        RangedType type = (RangedType)Enum.Parse(typeof(RangedType), range.GetString("type", string.Empty), true);
                        
                        int start = range.GetInt("start", -1);
                        int end = range.GetInt("end", -1);
                        string item = range.GetString("item", string.Empty);

                        int quantity = range.GetInt("quantity", -1);
                        float percentage = range.GetFloat("percentage", 0.0f);
                        WeaveItem weaveItem = new WeaveItem(item, quantity);
                        tmp_rangeRewards.Add(new RangedReward(type, start, end, weaveItem, percentage));
                    }
                }

                // Without a vault object, the item stays empty and the fee and deposit stay 0.
                // With one, a missing fee or deposit becomes -1.
                string vaultItem = string.Empty;
                int entryFee = 0;
                int entryDep = 0;
                List<RangedReward> vaultRangedRewards = new List<RangedReward>();
                DataContainer vaultDataContainer = dataContainer.GetDataContainer("vault", null, false);
                if (vaultDataContainer != null && vaultDataContainer.Count > 0)
                {
                    vaultItem = vaultDataContainer.GetString("item", string.Empty);
                    entryFee = vaultDataContainer.GetInt("entry_fee", -1);
                    entryDep = vaultDataContainer.GetInt("entry_deposit", -1);
                    DataContainer[] vaultRangesList = vaultDataContainer.GetDataContainerArray("ranges", null, false);
                    if (vaultRangesList != null && vaultRangesList.Length > 0)
                    {
                        foreach (DataContainer range in vaultRangesList)
                        {
                            RangedType type = (RangedType)Enum.Parse(typeof(RangedType), range.GetString("type", string.Empty), true);

                            int start = range.GetInt("start", -1);
                            int end = range.GetInt("end", -1);
                            string item = range.GetString("item", string.Empty);

                            float percentage = range.GetFloat("percentage", 0.0f);
                            // Vault rewards always carry a quantity of 0 and rely on the
                            // percentage, whereas the reward ranges above keep their quantity.
                            WeaveItem weaveItem = new WeaveItem(item, 0);
                            vaultRangedRewards.Add(new RangedReward(type, start, end, weaveItem, percentage));
                        }
                    }
                }
                
                List<TimedLeaderboardConfigData> tmp_leaderboards = new List<TimedLeaderboardConfigData>();
                DataContainer[] leaderboardList = dataContainer.GetDataContainerArray("leaderboards", null, true);
                foreach(DataContainer leaderboardContainer in leaderboardList)
                {
                    string leaderboardID = leaderboardContainer.GetString("id", string.Empty);
                    string sortOrder = leaderboardContainer.GetString("sort_order", string.Empty);
                        
                    bool cumulative = leaderboardContainer.GetBool("cumulative", false);

                    string openedString = leaderboardContainer.GetString("opened_at", string.Empty);
                    DateTime openDate;
                    DateTime.TryParse(openedString, out openDate);
                    openDate = openDate.ToUniversalTime();

                    string closedAt = leaderboardContainer.GetString("closed_at", string.Empty);
                    DateTime closeDate;
                    DateTime.TryParse(closedAt, out closeDate);
                    closeDate = closeDate.ToUniversalTime();

                    bool rewardGenerated = leaderboardContainer.GetBool("reward_generated", false);

                    int participants = leaderboardContainer.GetInt("participants", -1);

                    bool entryPaid = false;
                    Vault vault = null;
                    // A leaderboard gets a vault, and can be marked paid, only when the tournament
                    // itself has a vault. Each leaderboard supplies its own quantity, while all of
                    // them share the tournament-level reward ranges.
                    if (vaultDataContainer != null && vaultDataContainer.Count > 0)
                    {
                        DataContainer leaderboardVaultDataContainer = leaderboardContainer.GetDataContainer("vault", null, true);
                        int vaultQuantityLeaderboard = leaderboardVaultDataContainer.GetInt("quantity", 0);
                        entryPaid = leaderboardVaultDataContainer.GetBool("paid", false);
                        vault = new Vault(new VaultItem(vaultItem, vaultQuantityLeaderboard), vaultRangedRewards.ToArray());
                    }

                    // Both comparisons are strict, so exactly at the open or close instant the
                    // leaderboard counts as inactive. For example, a leaderboard the server marks
                    // paid but that closed yesterday gets isPaid false.
                    bool isActive = DateTime.UtcNow > openDate && DateTime.UtcNow < closeDate;
                    bool isPaid = isActive ? entryPaid : false;
                    // A sort order of "desc" becomes true and any other value false. vaultItem is
                    // passed in two positions, once with the entry fee and once with the deposit.
                    TimedLeaderboardConfigData leaderboard = new TimedLeaderboardConfigData(leaderboardID, sortOrder == "desc", cumulative, openDate, closeDate, rewardGenerated, vaultItem, entryFee, vaultItem, entryDep, isPaid, participants, vault, tmp_rangeRewards.ToArray(), capacity, true);
                    tmp_leaderboards.Add(leaderboard);
                }

                this.leaderboardConfigurationService.AddLeaderboardConfigData(tmp_leaderboards.ToArray());

                Tournament newTournament = new Tournament(tournamentID, startDate, endDate, repeatSize, repeatType, leaderboardDurationSize, leaderboardDurationType, metaData, attempts, tmp_leaderboards.ToArray());
                // When a tournament with the same ID is already known, that object is kept and
                // updated: Aggregate folds in the new data, then leaderboards in the range that
                // the fresh list does not contain are pruned. Callers' references and existing
                // listeners therefore stay valid, and the freshly built object is discarded.
                bool containsTournament = false;
                foreach (Tournament oldTournament in this.tournaments)
                {
                    if (oldTournament.ID == newTournament.ID)
                    {
                        containsTournament = true;
                        oldTournament.Aggregate(newTournament);
                        oldTournament.RemoveLeaderboardsInTimeRange(fromDate, toDate, tmp_leaderboards);
                        tournaments.Add(oldTournament);
                        break;
                    }
                }
                
                if (!containsTournament)
                {
                    tournaments.Add(newTournament);
                }
            }
            return tournaments;
        }

        /// <summary>
        /// An existing tournament is added only if it is not already in the fresh list and its span
        /// does not overlap the window. Overlap uses strict comparisons. For example, with a window
        /// from day 10 to day 20, a tournament from day 5 to day 10 is kept, because its end is not
        /// after day 10, while one from day 15 to day 25 is left out.
        /// </summary>
        private List<Tournament> AddExistingTournamentsOutsideDateRange(List<Tournament> newTournaments, IEnumerable<Tournament> existingTournaments, DateTime fromDate, DateTime toDate)
        {
            List<Tournament> mergedTournaments = new List<Tournament>(newTournaments);
            foreach (Tournament tournament in existingTournaments)
            {
                if (newTournaments.Contains(tournament))
                {
                    continue;
                }

                if (tournament.StartDate < toDate && tournament.EndDate > fromDate)
                {
                    continue;
                }

                mergedTournaments.Add(tournament);
            }
            return mergedTournaments;
        }

        private void DispatchTournamentsRetrievedEvent(bool success, RequestError error)
        {
            if (this.TournamentsRetrievedEvent != null)
            {
                this.TournamentsRetrievedEvent(success, error);
            }
        }
        #endregion
        #region PersistenceHelperFunctions
        /// <summary>
        /// Rebuilds tournaments from saved containers. A tagged tournament is dropped only when
        /// filterTags is non-empty and does not include its tag. Listeners are attached here, so
        /// stored tournaments relay lifecycle events before any server reply.
        /// </summary>
        private Tournament[] LoadTournamentsFromDataContainer(DataContainer[] tournamentsData)
        {
            List<Tournament> loadedTournamentList = new List<Tournament>();
            foreach (DataContainer tournamentData in tournamentsData)
            {
                Tournament loadedTournament = new Tournament(tournamentData);

                string tag = loadedTournament.MetaData.GetString("tag", null);
                if (tag != null && this.filterTags.Length > 0 && !this.filterTags.Contains(tag))
                {
                    continue;
                }
                loadedTournamentList.Add(loadedTournament);
            }
            Tournament[] loadedTournaments = loadedTournamentList.ToArray();
            this.SetTournamentListeners(loadedTournaments, true);

            return loadedTournaments;
        }

        /// <summary>
        /// Writes the whole current array into the shared DataPacket and then persists it through
        /// LocalDataManager. It runs after every merge and every change to payment state.
        /// </summary>
        private void Save()
        {
            tournamentData.Set("tournaments", SaveTournamentsToDataContainer(tournaments));
            localDataManager.Save(tournamentData);
        }

        private DataContainer[] SaveTournamentsToDataContainer(Tournament[] tournaments)
        {
            List<DataContainer> tournamentsData = new List<DataContainer>();
            foreach (Tournament tournament in tournaments)
            {
                DataContainer tournamentData = new DataContainer();
                tournament.Save(tournamentData);
                tournamentsData.Add(tournamentData);
            }
            return tournamentsData.ToArray();
        }

        /// <summary>
        /// Each tournament is always unsubscribed first, so calling this twice with add true never
        /// doubles a handler, and add false simply detaches.
        /// </summary>
        private void SetTournamentListeners(Tournament[] tournaments, bool add)
        {
            foreach (Tournament tournament in tournaments)
            {
                tournament.TournamentReadyEvent -= OnTournamentReadyEvent;
                tournament.TournamentStartedEvent -= OnTournamentStartedEvent;
                tournament.TournamentEndedEvent -= OnTournamentEndedEvent;
                tournament.LeaderboardOpenedEvent -= OnLeaderboardOpenedEvent;
                tournament.LeaderboardClosedEvent -= OnLeaderboardClosedEvent;

                if (add)
                {
                    tournament.TournamentReadyEvent += OnTournamentReadyEvent;
                    tournament.TournamentStartedEvent += OnTournamentStartedEvent;
                    tournament.TournamentEndedEvent += OnTournamentEndedEvent;
                    tournament.LeaderboardOpenedEvent += OnLeaderboardOpenedEvent;
                    tournament.LeaderboardClosedEvent += OnLeaderboardClosedEvent;
                }
            }
        }
        #endregion
        #region TournamentCallbacks
        /// <summary>
        /// Each of these relays a tournament's event to this service's event of the same name, and
        /// does nothing when no one is subscribed.
        /// </summary>
        private void OnTournamentEndedEvent(Tournament tournament, bool playerParticipated)
        {
            if (this.TournamentEndedEvent != null)
            {
                this.TournamentEndedEvent(tournament, playerParticipated);
            }
        }

        private void OnTournamentStartedEvent(Tournament tournament)
        {
            if (this.TournamentStartedEvent != null)
            {
                this.TournamentStartedEvent(tournament);
            }
        }

        private void OnTournamentReadyEvent(Tournament tournament)
        {
            if (this.TournamentReadyEvent != null)
            {
                this.TournamentReadyEvent(tournament);
            }
        }

        private void OnLeaderboardClosedEvent(Tournament tournament, TimedLeaderboardConfigData leaderboard)
        {
            if (this.LeaderboardClosedEvent != null)
            {
                this.LeaderboardClosedEvent(tournament, leaderboard);
            }
        }

        private void OnLeaderboardOpenedEvent(Tournament tournament, TimedLeaderboardConfigData leaderboard)
        {
            if (this.LeaderboardOpenedEvent != null)
            {
                this.LeaderboardOpenedEvent(tournament, leaderboard);
            }
        }
        #endregion
    }
}
