namespace Sticky.Utils.Weave
{
    using Sticky.Utils.Data;
    using System;
    using System.Collections.Generic;

    //
    // <summary>
    //   Stores data about a tournament. Users can participate in leaderboards under a tournament.
    //   When the tournament is over, users receive ranked rewards and progress is reset.
    // </summary>
    //
    public class Tournament
    {
        // This event is fired when the tournament is ready for events, e.g. when the client time is between the tournament start date and end date.
        public event Action<Tournament> TournamentReadyEvent;

        // This event fires when the player starts taking part in the available tournament, i.e. its available leaderboard is free or its entry fee is paid.
        public event Action<Tournament> TournamentStartedEvent;

        // This event tells whether the player participated while the tournament was running.
        // It is fired when the tournament is no longer available. This means the client time is no longer between the tournament's startdate and enddate
        public event TournamentEndedHandler TournamentEndedEvent;
        public delegate void TournamentEndedHandler(Tournament Tournament, bool playerParticipated);

        // This event is fired when a leaderboard becomes available, and no longer available.
        public event Action<Tournament, TimedLeaderboardConfigData> LeaderboardOpenedEvent;
        public event Action<Tournament, TimedLeaderboardConfigData> LeaderboardClosedEvent;

        // The unique identifier for this tournament.
        private string id;
        public string ID { get { return id; } }

        // Tournament config data id used on the backend
        public string TournamentConfigID { get { return metaData.GetString("tournamentConfigID", string.Empty); } }

        // The start date of the tournament
        private DateTime startDate;
        public DateTime StartDate { get { return startDate; } }

        // The end date of the tournament
        private DateTime endDate;
        public DateTime EndDate { get { return endDate; } }

        // The number of event types that occur per time span, e.g. Daily = 1, WeeklyX5 = 5
        private int spanSize;
        public int SpanSize { get { return spanSize; } }

        // The span type
        private SpanType spanType;
        public SpanType SpanType { get { return spanType; } }

        // The amount of iterations (e.g. leaderboards) that exist per span
        // For example, if you choose HourlyX2, it means there will be two leaderboards in the tournament's span that will cycle
        private int leaderboardIterationSize;
        public int LeaderboardIterationSize { get { return leaderboardIterationSize; } }

        // The type of leaderboard iteration, determines what the leaderboardIterationSize means
        private LeaderboardIterationType leaderboardIterationType;
        public LeaderboardIterationType LeaderboardIterationType { get { return leaderboardIterationType; } }

        // Metadata of the tournament. For storing flags, e.g. ["EarlyJoin"] = "true"
        private DataContainer metaData;
        public DataContainer MetaData
        {
            get
            {
                return metaData;
            }
        }

        // The amount of attempts a player has inside this tournament
        private int attempts;
        public int Attempts { get { return attempts; } }

        // All leaderboards in this tournament instance
        private TimedLeaderboardConfigData[] leaderboards;
        public TimedLeaderboardConfigData[] FutureLeaderboards
        {
            get
            {
                List<TimedLeaderboardConfigData> futureLeaderboards = new List<TimedLeaderboardConfigData>();

                foreach (TimedLeaderboardConfigData leaderboard in leaderboards)
                {
                    // Strictly later than now, so a leaderboard starting exactly now is neither
                    // future nor available.
                    if (leaderboard.StartDateUTC > DateTimeExtensions.UTCNowCached)
                    {
                        futureLeaderboards.Add(leaderboard);
                    }
                }

                return futureLeaderboards.ToArray();
            }
        }

        // Returns the leaderboard that is currently active or available, either active or not.
        public TimedLeaderboardConfigData ActiveOrAvailableLeaderboard
        {
            get
            {
                if (ActiveLeaderboard != null)
                {
                    return ActiveLeaderboard;
                }
                else if (AvailableLeaderboard != null)
                {
                    return AvailableLeaderboard;
                }
                else
                {
                    return null;
                }
            }
        }

        public TimedLeaderboardConfigData[] Leaderboards
        {
            get
            {
                return leaderboards;
            }
        }

        // Returns true if the client time is between the tournament's start and end date
        public bool IsAvailable
        {
            get
            {
                // Strict comparisons: at exactly StartDate or EndDate the tournament is not
                // available.
                return StartDate < DateTimeExtensions.UTCNowCached && EndDate > DateTimeExtensions.UTCNowCached;
            }
        }

        // Returns true if an event within this tournament is available, regardless of whether entry fee paid.
        public bool IsLeaderboardAvailable
        {
            get { return AvailableLeaderboard != null; }
        }

        // Returns true if the tournament is available and an event is active, i.e. its entry fee is paid.
        public bool IsBeingParticipatedIn
        {
            get
            {
                return IsAvailable && ActiveLeaderboard != null;
            }
        }

        private TimedLeaderboardConfigData _availableLeaderboard;

        // Returns an event that is available, regardless of the entry fee being paid.
        public TimedLeaderboardConfigData AvailableLeaderboard
        {
            get
            {
                // Return cached available event
                if (_availableLeaderboard != null && _availableLeaderboard.StartDateUTC < DateTimeExtensions.UTCNowCached && _availableLeaderboard.EndDateUTC > DateTimeExtensions.UTCNowCached)
                {
                    return _availableLeaderboard;
                }
                else // Search for the current available event
                {
                    // Go through all events to see which one is supposed to be available based on current datetime
                    foreach (TimedLeaderboardConfigData leaderboard in Leaderboards)
                    {
                        if (leaderboard.StartDateUTC < DateTimeExtensions.UTCNowCached && leaderboard.EndDateUTC > DateTimeExtensions.UTCNowCached)
                        {
                            _availableLeaderboard = leaderboard;
                            return _availableLeaderboard;
                        }
                    }
                    return null;
                }
            }
        }

        // Returns an event that is available and the entry fee is paid.
        public TimedLeaderboardConfigData ActiveLeaderboard
        {
            get
            {
                // The getter is evaluated up to three times here. Each call checks against
                // UTCNowCached, so results stay consistent as long as that cached time does not
                // move within this call.
                if (AvailableLeaderboard != null && AvailableLeaderboard.EntryFeePaid)
                {
                    return AvailableLeaderboard;
                }
                else
                {
                    return null;
                }
            }
        }

        // The last value that was detected in the latest update
        private bool lastUpdateTournamentWasReady;
        private bool lastUpdateTournamentWasStarted;
        private TimedLeaderboardConfigData lastUpdateActiveLeaderboard;

        public Tournament(
            string id,
            DateTime startDate,
            DateTime endDate,
            int spanSize,
            SpanType spanType,
            int eventSize,
            LeaderboardIterationType eventType,
            DataContainer metaData,
            int attempts,
            TimedLeaderboardConfigData[] leaderboards)
        {
            this.id = id;
            this.startDate = startDate;
            this.endDate = endDate;
            this.spanSize = spanSize;
            this.spanType = spanType;
            this.leaderboardIterationSize = eventSize;
            this.leaderboardIterationType = eventType;
            this.metaData = metaData;
            this.attempts = attempts;
            this.leaderboards = leaderboards;

            // Sort available leaderboards by start date (this is not required, but it's more organized)
            Sorting.QuickSort(this.leaderboards, (a, b) => (a.StartDateUTC.CompareTo(b.StartDateUTC)));

            // Run through the tournament
            Update(DateTimeExtensions.UTCNowCached);
        }

        public Tournament(IDataContainer dataContainer)
        {
            id = dataContainer.GetString("id", string.Empty);
            startDate = dataContainer.GetDouble("startDate", -1).UnixTimeStampToDateTime();
            endDate = dataContainer.GetDouble("endDate", -1).UnixTimeStampToDateTime();
            spanSize = dataContainer.GetInt("spanSize", -1);
            // Enum.Parse throws on an empty or unknown name, so stored data without a valid
            // spanType makes this constructor fail. The same applies to leaderboardIterationType
            // and to each reward type, although reward types are matched ignoring case.
            spanType = (SpanType)Enum.Parse(typeof(SpanType), dataContainer.GetString("spanType", string.Empty));
            leaderboardIterationSize = dataContainer.GetInt("leaderboardIterationSize", -1);
            leaderboardIterationType = (LeaderboardIterationType)Enum.Parse(typeof(LeaderboardIterationType), dataContainer.GetString("leaderboardIterationType", string.Empty));
            metaData = dataContainer.GetDataContainer("metaData", null, true);
            attempts = dataContainer.GetInt("attempts", -1);
            // Numeric fields that are missing come back as -1, so a missing count or quantity
            // shows up as -1, not 0.
            DataContainer[] leaderboardDataContainers = dataContainer.GetDataContainerArray("leaderboards", null, true);
            TimedLeaderboardConfigData[] newLeaderboards = new TimedLeaderboardConfigData[leaderboardDataContainers.Length];
            for (int i = 0; i < leaderboardDataContainers.Length; i++)
            {
                DataContainer leaderboardDataContainer = leaderboardDataContainers[i];
                string leaderboardID = leaderboardDataContainer.GetString("leaderboardID", string.Empty);
                DateTime leaderboardStartDate = leaderboardDataContainer.GetDouble("startDate", -1).UnixTimeStampToDateTime();
                DateTime leaderboardEndDate = leaderboardDataContainer.GetDouble("endDate", -1).UnixTimeStampToDateTime();
                bool higherIsBetter = leaderboardDataContainer.GetBool("higherIsBetter", false);
                bool isIncremental = leaderboardDataContainer.GetBool("isIncremental", false);
                bool rewardWasGenerated = leaderboardDataContainer.GetBool("rewardWasGenerated", false);
                string entryFeeItem = leaderboardDataContainer.GetString("entryFeeItem", string.Empty);
                int entryFeeQuantity = leaderboardDataContainer.GetInt("entryFeeQuantity", -1);
                string entryFeeDepositItem = leaderboardDataContainer.GetString("entryFeeDepositItem", string.Empty);
                int entryFeeDepositQuantity = leaderboardDataContainer.GetInt("entryFeeDepositQuantity", -1);
                bool entryFeePaid = leaderboardDataContainer.GetBool("entryPaid", false);
                int participants = leaderboardDataContainer.GetInt("participants", -1);
                DataContainer vaultDataContainer = leaderboardDataContainer.GetDataContainer("vault", null, false);
                Vault vault = null;
                // Save always writes a vault container, even when it is empty. An empty vault is
                // read back here as a null Vault, so a null vault survives a save and load.
                if (vaultDataContainer != null && vaultDataContainer.Count > 0)
                {
                    string vaultItemID = vaultDataContainer.GetString("itemID", string.Empty);
                    int vaultItemQuantity = vaultDataContainer.GetInt("itemQuantity", -1);
                    VaultItem vaultItem = new VaultItem(vaultItemID, vaultItemQuantity);
                    DataContainer[] vaultRewards = vaultDataContainer.GetDataContainerArray("rangedRewards", null, true);
                    RangedReward[] rewards = new RangedReward[vaultRewards.Length];
                    for (int j = 0; j < vaultRewards.Length; j++)
                    {
                        DataContainer rewardDataContainer = vaultRewards[j];
                        RangedType rangedType = (RangedType)Enum.Parse(typeof(RangedType), rewardDataContainer.GetString("type", string.Empty), true);
                        int start = rewardDataContainer.GetInt("start", -1);
                        int end = rewardDataContainer.GetInt("end", -1);
                        string item = rewardDataContainer.GetString("item", string.Empty);
                        int quantity = rewardDataContainer.GetInt("quantity", -1);
                        float percentage = rewardDataContainer.GetFloat("percentage", -1.0F);
                        rewards[j] = new RangedReward(rangedType, start, end, new WeaveItem(item, quantity), percentage);
                    }
                    vault = new Vault(vaultItem, rewards);
                }
                // These are the leaderboard's own ranked rewards and are separate from the vault's
                // rewards. The same fields are read in both places.
                DataContainer[] rangedRewardDataContainers = leaderboardDataContainer.GetDataContainerArray("rangedRewards", null, true);
                RangedReward[] unsortedRangedRewards = new RangedReward[rangedRewardDataContainers.Length];
                for (int r = 0; r < rangedRewardDataContainers.Length; r++)
                {
                    DataContainer rewardDataContainer = rangedRewardDataContainers[r];
                    RangedType rangedType = (RangedType)Enum.Parse(typeof(RangedType), rewardDataContainer.GetString("type", string.Empty), true);
                    int start = rewardDataContainer.GetInt("start", -1);
                    int end = rewardDataContainer.GetInt("end", -1);
                    string item = rewardDataContainer.GetString("item", string.Empty);
                    int quantity = rewardDataContainer.GetInt("quantity", -1);
                    float percentage = rewardDataContainer.GetFloat("percentage", -1.0F);
                    unsortedRangedRewards[r] = new RangedReward(rangedType, start, end, new WeaveItem(item, quantity), percentage);
                }
                newLeaderboards[i] = new TimedLeaderboardConfigData(
                    leaderboardID,
                    higherIsBetter,
                    isIncremental,
                    leaderboardStartDate,
                    leaderboardEndDate,
                    rewardWasGenerated,
                    entryFeeItem,
                    entryFeeQuantity,
                    entryFeeDepositItem,
                    entryFeeDepositQuantity,
                    entryFeePaid,
                    participants,
                    vault,
                    unsortedRangedRewards,
                    -1,
                    true
                );
            }
            // Assigned before the sort and Update below, which read the field.
            leaderboards = newLeaderboards;

            // Sort available leaderboards by start date (this is not required, but it's more organized)
            Sorting.QuickSort(this.leaderboards, (a, b) => (a.StartDateUTC.CompareTo(b.StartDateUTC)));

            // Run through the tournament
            Update(DateTimeExtensions.UTCNowCached);
        }

        // Look for a leaderboard by passed in ID, returns NULL if not found
        public TimedLeaderboardConfigData GetLeaderboard(string leaderboardID)
        {
            foreach (TimedLeaderboardConfigData leaderboard in leaderboards)
            {
                if (leaderboard.LeaderboardID == leaderboardID)
                {
                    return leaderboard;
                }
            }
            return null;
        }

        // Update the leaderboards to what's retrieved from backend
        public void Aggregate(Tournament tournament)
        {
            // Update values
            this.startDate = tournament.StartDate;
            this.endDate = tournament.EndDate;
            this.spanSize = tournament.SpanSize;
            this.spanType = tournament.SpanType;
            this.leaderboardIterationSize = tournament.LeaderboardIterationSize;
            this.leaderboardIterationType = tournament.LeaderboardIterationType;
            // The incoming metadata container is shared by reference, not copied.
            this.metaData = tournament.MetaData;
            this.attempts = tournament.Attempts;

            // Add the new leaderboards to the the tournament, and don't overwrite the existing ones
            List<TimedLeaderboardConfigData> existingList = new List<TimedLeaderboardConfigData>(this.leaderboards);
            foreach (TimedLeaderboardConfigData incomingLeaderboard in tournament.leaderboards)
            {
                bool found = false;
                foreach (TimedLeaderboardConfigData existingLeaderboard in existingList)
                {
                    if (existingLeaderboard.LeaderboardID == incomingLeaderboard.LeaderboardID)
                    {
                        found = true;
                        // Stops at the first ID match. If the existing list has duplicate IDs,
                        // only the first one is updated.
                        existingLeaderboard.Aggregate(incomingLeaderboard);
                        break;
                    }
                }

                if (!found)
                {
                    existingList.Add(incomingLeaderboard);
                }
            }
            this.leaderboards = existingList.ToArray();

            // Sort available leaderboards by start date (this is not required, but it's more organized)
            Sorting.QuickSort(this.leaderboards, (a, b) => (a.StartDateUTC.CompareTo(b.StartDateUTC)));
        }

        // Used to delete leaderboards between ranges, except leaderboards are specified.
        public void RemoveLeaderboardsInTimeRange(DateTime fromDate, DateTime toDate, List<TimedLeaderboardConfigData> excludedLeaderboards)
        {
            List<TimedLeaderboardConfigData> newLeaderboards = new List<TimedLeaderboardConfigData>();
            foreach (TimedLeaderboardConfigData leaderboard in leaderboards)
            {
                // We are checking if time range intersect with any of the leaderboard time ranges
                if (leaderboard.StartDateUTC <= toDate && leaderboard.EndDateUTC >= fromDate)
                {
                    bool deleteable = true;
                    // If there are leaderboards we are purposefully planning to exclude
                    foreach (TimedLeaderboardConfigData excludedLeaderboard in excludedLeaderboards)
                    {
                        if (leaderboard.LeaderboardID == excludedLeaderboard.LeaderboardID)
                        {
                            deleteable = false;
                            newLeaderboards.Add(leaderboard);
                            break;
                        }
                    }

                    if (deleteable)
                    {
                        continue;
                    }
                }
                else 
                {
                    // If current time range is outside of passed in time range, add it to new leaderboards
                    newLeaderboards.Add(leaderboard);
                }
            }

            this.leaderboards = newLeaderboards.ToArray();
            _availableLeaderboard = null;

            // Sort available leaderboards by start date (this is not required, but it's more organized)
            Sorting.QuickSort(this.leaderboards, (a, b) => (a.StartDateUTC.CompareTo(b.StartDateUTC)));
        }

        // Check for events to pass on to the tournament subscriber
        public void Update(DateTime currentDataTime)
        {
            // Detect event end
            if (lastUpdateActiveLeaderboard != null && AvailableLeaderboard != lastUpdateActiveLeaderboard)
            {
                TimedLeaderboardConfigData lastEvent = lastUpdateActiveLeaderboard;
                lastUpdateActiveLeaderboard = AvailableLeaderboard;
                if (LeaderboardClosedEvent != null) LeaderboardClosedEvent(this, lastEvent);
                if (AvailableLeaderboard != null && LeaderboardOpenedEvent != null) LeaderboardOpenedEvent(this, AvailableLeaderboard);
            }

            // Detect event began
            if (lastUpdateActiveLeaderboard == null && AvailableLeaderboard != null)
            {
                lastUpdateActiveLeaderboard = AvailableLeaderboard;
                if (LeaderboardOpenedEvent != null) LeaderboardOpenedEvent(this, AvailableLeaderboard);
            }

            // Detect Tournament Ready
            if (!lastUpdateTournamentWasReady && IsAvailable)
            {
                lastUpdateTournamentWasReady = true;
                if (TournamentReadyEvent != null) TournamentReadyEvent(this);
            }

            // Detect Tournament End
            if (lastUpdateTournamentWasReady && !IsAvailable)
            {
                lastUpdateTournamentWasReady = false;
                // The flag is copied before it is reset so the handler receives whether Started
                // fired during this run, i.e. whether the player took part.
                bool wasParticipatedInResetValue = lastUpdateTournamentWasStarted;
                lastUpdateTournamentWasStarted = false;
                if (TournamentEndedEvent != null) TournamentEndedEvent(this, wasParticipatedInResetValue);
            }

            // Detect Tournament Start
            if (!lastUpdateTournamentWasStarted && IsBeingParticipatedIn)
            {
                lastUpdateTournamentWasStarted = true;
                if (TournamentStartedEvent != null) TournamentStartedEvent(this);
            }
        }

        public void Save(IDataContainer dataContainer)
        {
            dataContainer.Set("id", id);
            dataContainer.Set("startDate", startDate.DateTimeToUnixTimeStamp());
            dataContainer.Set("endDate", endDate.DateTimeToUnixTimeStamp());
            dataContainer.Set("spanSize", spanSize);
            dataContainer.Set("spanType", spanType.ToString());
            dataContainer.Set("leaderboardIterationSize", leaderboardIterationSize);
            dataContainer.Set("leaderboardIterationType", leaderboardIterationType.ToString());
            // Metadata is stored by reference, so later changes to the container also appear in
            // the saved data.
            dataContainer.Set("metaData", metaData);
            dataContainer.Set("attempts", attempts);
            // The array is set on the container before it is filled. This only works if the
            // container keeps the array reference and does not copy it; the vault and reward
            // arrays below rely on the same thing.
            DataContainer[] leaderboardsDataContainer = new DataContainer[this.Leaderboards.Length];
            dataContainer.Set("leaderboards", leaderboardsDataContainer);
            for (int i = 0; i < this.Leaderboards.Length; i++)
            {
                TimedLeaderboardConfigData leaderboard = this.Leaderboards[i];

                DataContainer leaderboardDataContainer = new DataContainer();
                leaderboardDataContainer.Set("leaderboardID", leaderboard.LeaderboardID);
                leaderboardDataContainer.Set("startDate", leaderboard.StartDateUTC.DateTimeToUnixTimeStamp());
                leaderboardDataContainer.Set("endDate", leaderboard.EndDateUTC.DateTimeToUnixTimeStamp());
                leaderboardDataContainer.Set("higherIsBetter", leaderboard.HigherIsBetter);
                leaderboardDataContainer.Set("isIncremental", leaderboard.IsIncremental);
                leaderboardDataContainer.Set("rewardWasGenerated", leaderboard.RewardWasGenerated);
                leaderboardDataContainer.Set("entryFeeItem", leaderboard.EntryFeeItem);
                leaderboardDataContainer.Set("entryFeeQuantity", leaderboard.EntryFeeQuantity);
                leaderboardDataContainer.Set("entryFeeDepositItem", leaderboard.EntryFeeDepositItem);
                leaderboardDataContainer.Set("entryFeeDepositQuantity", leaderboard.EntryFeeDepositQuantity);
                leaderboardDataContainer.Set("entryPaid", leaderboard.EntryFeePaid);
                leaderboardDataContainer.Set("participants", leaderboard.Participants);
                DataContainer vaultDataContainer = new DataContainer();
                leaderboardDataContainer.Set("vault", vaultDataContainer);
                if (leaderboard.Vault != null)
                {
                    Vault vault = leaderboard.Vault;
                    vaultDataContainer.Set("itemID", vault.Item.ItemID);
                    vaultDataContainer.Set("itemQuantity", vault.Item.ItemQuantity);
                    DataContainer[] vaultRewardsDataContainer = new DataContainer[vault.Rewards.Length];
                    vaultDataContainer.Set("rangedRewards", vaultRewardsDataContainer);
                    for (int j = 0; j < vault.Rewards.Length; j++)
                    {
                        RangedReward vaultReward = vault.Rewards[j];
                        DataContainer vaultRewardDataContainer = new DataContainer();
                        vaultRewardDataContainer.Set("type", vaultReward.RangedType.ToString());
                        vaultRewardDataContainer.Set("start", vaultReward.StartRange);
                        vaultRewardDataContainer.Set("end", vaultReward.EndRange);
                        vaultRewardDataContainer.Set("item", vaultReward.Item.ItemType);
                        vaultRewardDataContainer.Set("quantity", vaultReward.Item.Quantity);
                        vaultRewardDataContainer.Set("percentage", vaultReward.PercentageOfVault);
                        vaultRewardsDataContainer[j] = vaultRewardDataContainer;
                    }
                }
                DataContainer[] rewardsDataContainer = new DataContainer[leaderboard.UnsortedRangedRewards.Length];
                leaderboardDataContainer.Set("rangedRewards", rewardsDataContainer);
                for (int j = 0; j < leaderboard.UnsortedRangedRewards.Length; j++)
                {
                    RangedReward reward = leaderboard.UnsortedRangedRewards[j];
                    DataContainer rewardDataContainer = new DataContainer();
                    rewardDataContainer.Set("type", reward.RangedType.ToString());
                    rewardDataContainer.Set("start", reward.StartRange);
                    rewardDataContainer.Set("end", reward.EndRange);
                    rewardDataContainer.Set("item", reward.Item.ItemType);
                    rewardDataContainer.Set("quantity", reward.Item.Quantity);
                    rewardDataContainer.Set("percentage", reward.PercentageOfVault);
                    rewardsDataContainer[j] = rewardDataContainer;
                }
                leaderboardsDataContainer[i] = leaderboardDataContainer;
            }
        }
    }
}
