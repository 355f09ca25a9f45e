/*
 * Keeps tournament local notifications in step with game state. It schedules a start reminder for
 * leaderboards opening within two days. It also schedules two reward reminders, eight hours after
 * a leaderboard ends and one day later, for leaderboards the player scored on or has unclaimed
 * rewards from. The constructor subscribes to localization, score and reward events and runs the
 * first passes if their data is already ready. A full pass cancels everything and rebuilds. A
 * score submission adds reminders for one leaderboard. Reward retrievals and claims prune
 * reminders no longer backed by an open reward and then rebuild the reward reminders.
 */
using System;
using System.Collections.Generic;
using Game;
using Sticky.Utils;
using Sticky.Utils.Localization;
using Sticky.Utils.Notifications;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
	public class NotificationScheduler : IService
	{
		private LocalNotificationService localNotificationService;
		private LocalNotificationSettingsLibrary localNotificationLibrary;
		private ConfigDataObjectives objectiveConfig;
		private ConfigDataTournaments tournamentConfig;
		private TournamentService tournamentService;
		private RewardService rewardService;
		private CurrentTimeService currentTimeService;
		private ScoreService scoreService;

		/// <summary>
		/// The localization service is used only here, for its event and ready flag, and is not
		/// stored. Subscribing before the ready checks means a load or retrieval that finishes
		/// later is still handled.
		/// </summary>
		public NotificationScheduler(LocalNotificationService localNotificationService, LocalNotificationSettingsLibrary localNotificationLibrary, ConfigDataObjectives objectiveConfig, ConfigDataTournaments tournamentsConfig, ScoreService scoreService, TournamentService tournamentService, RewardService rewardService, CurrentTimeService currentTimeService, LocalizationService localizationService)
		{
			this.localNotificationService = localNotificationService;
			this.localNotificationLibrary = localNotificationLibrary;
			this.objectiveConfig = objectiveConfig;
			this.tournamentConfig = tournamentsConfig;
			this.tournamentService = tournamentService;
			this.rewardService = rewardService;
			this.currentTimeService = currentTimeService;
			this.scoreService = scoreService;

			localizationService.OnLocalizationLoaded += OnLocalizationLoaded;
			scoreService.ScoreSubmittedEvent += OnScoreSubmittedEvent;
			rewardService.RewardsRetrievedEvent += OnRewardsRetrievedEvent;
			rewardService.RewardClaimedEvent += OnRewardClaimedEvent;

			// If rewards were already retrieved before this scheduler existed, the retrieval
			// handler missed it, so stale reward reminders are pruned now.
			if (rewardService.RetrievedThisSession)
			{
				CancelCollectedTournamentRewardNotifications();
			}

			// Notification text is built from localized strings, so scheduling waits for
			// OnLocalizationLoaded unless loading is already done.
			if (localizationService.LoadingFinished)
			{
				ScheduleNotifications();
			}
		}

		/// <summary>
		/// Schedules reward reminders for two groups: leaderboards still running on which the
		/// player has a local score, and leaderboards named by cached unclaimed rewards. It does
		/// nothing without native permission. Repeats at the same time are skipped by the
		/// IsScheduled checks in ScheduleCollectTournamentRewardNotifications.
		/// </summary>
		public void ScheduleTournamentEndedNotifications()
		{
			if (!localNotificationService.NativePermissionGranted) { return; }

			foreach (Tournament item in tournamentService.Tournaments)
			{
				foreach (TimedLeaderboardConfigData leaderboard in item.Leaderboards)
				{
					// A local score of -1 is treated as no entry. Ended leaderboards are left to
					// the unclaimed-reward loop below.
					if (scoreService.GetLocalScore(leaderboard.LeaderboardID) != -1 && leaderboard.EndDateUTC > currentTimeService.UTCNow)
					{
						ScheduleCollectTournamentRewardNotifications(leaderboard, item);
					}
				}
			}

			List<RewardClaimData> cachedUnclaimed = rewardService.GetCachedUnclaimedRewards();
			foreach (RewardClaimData item in cachedUnclaimed)
			{
				// A reward with no leaderboard ID has nothing to match against and is skipped.
				if (!string.IsNullOrEmpty(item.LeaderboardID))
				{
					// The found flag leaves both loops at the first leaderboard with the reward's
					// ID, so each reward schedules reminders at most once.
					bool found = false;
					foreach (Tournament tournament in tournamentService.Tournaments)
					{
						foreach (TimedLeaderboardConfigData leaderboard in tournament.Leaderboards)
						{
							if (leaderboard.LeaderboardID == item.LeaderboardID)
							{
								ScheduleCollectTournamentRewardNotifications(leaderboard, tournament);
								found = true;
								break;
							}
						}

						if (found)
						{
							break;
						}
					}
				}
			}
		}

		private void OnLocalizationLoaded()
		{
			ScheduleNotifications();
		}

		private void ScheduleNotifications()
		{
			// The argument-free CancelAll runs before both schedulers rebuild, so repeated passes
			// recreate the reminders rather than stacking new ones on old ones.
			this.localNotificationService.CancelAll();
			ScheduleTournamentEndedNotifications();
			ScheduleTourneyStartNotifications();
		}

		private void OnRewardsRetrievedEvent(bool success, Sticky.Utils.ErrorHandling.Error error, RewardClaimData[] reward)
		{
			// Failed retrievals change nothing. Reminders are rebuilt only when pruning removed
			// one, since a rebuild re-runs the whole ended-tournament pass.
			if (!success) { return; }

			if (CancelCollectedTournamentRewardNotifications())
			{
				ScheduleTournamentEndedNotifications();
			}
		}

		private void OnRewardClaimedEvent(RewardClaimData reward)
		{
			// Claims without a leaderboard ID leave tournament reminders alone.
			if (!string.IsNullOrEmpty(reward.LeaderboardID))
			{
				if (CancelCollectedTournamentRewardNotifications())
				{
					ScheduleTournamentEndedNotifications();
				}
			}
		}

		/// <summary>
		/// Checks the two reward reminder types, iterating over a copy so Cancel can run inside the
		/// loop whatever it does to ScheduledNotifications. A reminder stays if any tournament has
		/// its leaderboard with no reward generated yet, or a cached unclaimed reward names that
		/// leaderboard. Otherwise it is cancelled. For example, a reminder for a leaderboard whose
		/// reward was generated and is no longer cached as unclaimed gets cancelled. Returns true
		/// if at least one was cancelled.
		/// </summary>
		private bool CancelCollectedTournamentRewardNotifications()
		{
			bool anyCanceled = false;
			List<StickyLocalNotification> scheduled = new List<StickyLocalNotification>(this.localNotificationService.ScheduledNotifications);
			foreach (StickyLocalNotification item in scheduled)
			{
				if (item.LocalNotificationType != "TourneyRewardAvailable" && item.LocalNotificationType != "TourneyRewardStillAvailable")
				{
					continue;
				}

				// CustomID is compared with leaderboard IDs.
				// ScheduleCollectTournamentRewardNotifications passes the leaderboard ID when it
				// creates these notifications.
				string leaderboardID = item.CustomID;
				bool hasLeaderboard = false;
				foreach (Tournament tournament in tournamentService.Tournaments)
				{
					TimedLeaderboardConfigData leaderboard = tournament.GetLeaderboard(leaderboardID);
					// A leaderboard whose reward is not generated yet still has a reward to come,
					// so its reminder is kept.
					if (leaderboard != null && !leaderboard.RewardWasGenerated)
					{
						hasLeaderboard = true;
						break;
					}
				}

				if (hasLeaderboard) { continue; }

				bool hasReward = false;
				List<RewardClaimData> cachedUnclaimed = this.rewardService.GetCachedUnclaimedRewards();
				foreach (RewardClaimData reward in cachedUnclaimed)
				{
					if (reward.LeaderboardID == leaderboardID)
					{
						hasReward = true;
						break;
					}
				}

				if (!hasReward)
				{
					anyCanceled = true;
					this.localNotificationService.Cancel(item);
				}
			}

			return anyCanceled;
		}

		/// <summary>
		/// Replaces all TourneyStarted reminders. Only tournaments with no AvailableLeaderboard are
		/// considered. For each, the first listed leaderboard starting strictly between now and two
		/// days ahead gets a reminder. List order decides which one, not the earliest start.
		/// </summary>
		private void ScheduleTourneyStartNotifications()
		{
			if (!this.localNotificationService.NativePermissionGranted) { return; }

			localNotificationService.CancelAll("TourneyStarted", String.Empty);

			// The window uses the cached UTC now, not the time service. At 10:00 UTC on day 1 it
			// runs to 10:00 UTC on day 3.
			DateTime maxDate = DateTimeExtensions.UTCNowCached.AddDays(2);

			foreach (Tournament tournament in tournamentService.Tournaments)
			{
				if (tournament.AvailableLeaderboard == null)
				{
					foreach (TimedLeaderboardConfigData leaderboard in tournament.Leaderboards)
					{
						if (leaderboard.StartDateUTC > DateTimeExtensions.UTCNowCached && leaderboard.StartDateUTC < maxDate)
						{
							ScheduleTourneyStartNotification(leaderboard, tournament);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds one start reminder from the TourneyStarted settings. The tournament title and
		/// objective description are filled into both title and message. It is timed at the
		/// leaderboard start in local time, adjusted by SetTo8AMIfPast10PM. It returns early if the
		/// objective config is missing or a TourneyStarted notification already exists at that
		/// time.
		/// </summary>
		private void ScheduleTourneyStartNotification(TimedLeaderboardConfigData leaderboard, Tournament tournament)
		{
			ObjectiveConfigData objectiveConfig = this.objectiveConfig.GetConfig(tournament.GetObjective());
			GameTournamentConfigData tournamentConfig = new GameTournamentConfigData(this.tournamentConfig.GetConfig(tournament.TournamentConfigID));

			if (objectiveConfig == null || tournamentConfig == null) { return; }

			DateTime displayDateUTC = leaderboard.StartDateUTC;

			DateTime displayTime;
			displayTime = LocalNotificationService.SetTo8AMIfPast10PM(displayDateUTC.ToLocalTime());

			if (localNotificationService.IsScheduled("TourneyStarted", displayTime)) { return; }

			LocalNotificationSettings settings = localNotificationLibrary.GetSettings("TourneyStarted");
			// Parameters are set on clones, so the library's shared templates keep their
			// placeholders for the next notification.
			StringItem title = settings.Title.value.Clone();
			StringItem message = settings.Message.value.Clone();

			title.SetParameter("title", tournamentConfig.GetUpdatedTitle(tournament.MetaData));
			title.SetParameter("description", objectiveConfig.GetUpdatedDescription(tournament.MetaData));
			message.SetParameter("title", tournamentConfig.GetUpdatedTitle(tournament.MetaData));
			message.SetParameter("description", objectiveConfig.GetUpdatedDescription(tournament.MetaData));

			StickyLocalNotification notification = localNotificationService.GetOrCreateLocalNotification("TourneyStarted", displayTime, string.Empty, StickyCalendarUnit.None, 0, false, string.Empty, null, title, message);
			localNotificationService.Schedule(notification);
		}

		/// <summary>
		/// Schedules up to two reminders for one leaderboard: TourneyRewardAvailable at the end
		/// time plus eight hours, and TourneyRewardStillAvailable one day after that. Each is
		/// skipped if either reward type is already scheduled at that exact time, so calling again
		/// for the same leaderboard adds nothing.
		/// </summary>
		private void ScheduleCollectTournamentRewardNotifications(TimedLeaderboardConfigData leaderboardConfig, Tournament tournament)
		{
			ObjectiveConfigData objectiveConfig = this.objectiveConfig.GetConfig(tournament.GetObjective());
			GameTournamentConfigData tournamentConfig = new GameTournamentConfigData(this.tournamentConfig.GetConfig(tournament.TournamentConfigID));

			if (objectiveConfig == null || tournamentConfig == null) { return; }

			DateTime displayDateUTC = leaderboardConfig.EndDateUTC.AddHours(8);
			DateTime currentTimeUTC = currentTimeService.UTCNow;
			// If end plus eight hours is already past, its time of day is kept and moved to today,
			// or to tomorrow if that is past too. For an end at 20:00 UTC on day 1, the target is
			// 04:00 on day 2. Checked at 10:00 on day 5, 04:00 today is past, giving 04:00 UTC on
			// day 6.
			if (displayDateUTC < currentTimeUTC)
			{
				displayDateUTC = new DateTime(currentTimeUTC.Year, currentTimeUTC.Month, currentTimeUTC.Day, displayDateUTC.Hour, displayDateUTC.Minute, displayDateUTC.Second);
				if (displayDateUTC < currentTimeUTC)
				{
					displayDateUTC = displayDateUTC.AddDays(1);
				}
			}

			DateTime displayTime;
			// The time is converted to local before SetTo8AMIfPast10PM, so its hour rule applies
			// to the player's clock.
			displayTime = LocalNotificationService.SetTo8AMIfPast10PM(displayDateUTC.ToLocalTime());

			LocalNotificationSettings settings;
			StringItem title;
			StringItem message;
			StickyLocalNotification notification;

			if (!localNotificationService.IsScheduled("TourneyRewardAvailable", displayTime) && !localNotificationService.IsScheduled("TourneyRewardStillAvailable", displayTime))
			{
				settings = localNotificationLibrary.GetSettings("TourneyRewardAvailable");
				title = settings.Title.value.Clone();
				message = settings.Message.value.Clone();

				title.SetParameter("title", tournamentConfig.GetUpdatedTitle(tournament.MetaData));
				title.SetParameter("description", objectiveConfig.GetUpdatedDescription(tournament.MetaData));
				message.SetParameter("title", tournamentConfig.GetUpdatedTitle(tournament.MetaData));
				message.SetParameter("description", objectiveConfig.GetUpdatedDescription(tournament.MetaData));

				notification = localNotificationService.GetOrCreateLocalNotification("TourneyRewardAvailable", displayTime, leaderboardConfig.LeaderboardID, StickyCalendarUnit.None, 0, false, string.Empty, null, title, message);
				localNotificationService.Schedule(notification);
			}

			// The follow-up is one day after the adjusted first time. It is still scheduled when
			// the first reminder was skipped.
			displayTime = displayTime.AddDays(1);

			if (localNotificationService.IsScheduled("TourneyRewardAvailable", displayTime) || localNotificationService.IsScheduled("TourneyRewardStillAvailable", displayTime)) { return; }

			settings = localNotificationLibrary.GetSettings("TourneyRewardStillAvailable");
			title = settings.Title.value.Clone();
			message = settings.Message.value.Clone();

			title.SetParameter("title", tournamentConfig.GetUpdatedTitle(tournament.MetaData));
			title.SetParameter("description", objectiveConfig.GetUpdatedDescription(tournament.MetaData));
			message.SetParameter("title", tournamentConfig.GetUpdatedTitle(tournament.MetaData));
			message.SetParameter("description", objectiveConfig.GetUpdatedDescription(tournament.MetaData));

			notification = localNotificationService.GetOrCreateLocalNotification("TourneyRewardStillAvailable", displayTime, leaderboardConfig.LeaderboardID, StickyCalendarUnit.None, 0, false, string.Empty, null, title, message);
			localNotificationService.Schedule(notification);
		}

		private void OnScoreSubmittedEvent(string leaderboardID, int score, UserScore returnScore)
		{
			// Without permission, no reminder is scheduled for the new score.
			if (!this.localNotificationService.NativePermissionGranted) { return; }

			foreach (Tournament tournament in tournamentService.Tournaments)
			{
				foreach (TimedLeaderboardConfigData leaderboard in tournament.Leaderboards)
				{
					// A score on a leaderboard that has not ended schedules its reward reminders.
					// The search returns at the first matching leaderboard.
					if (leaderboard.LeaderboardID == leaderboardID && leaderboard.EndDateUTC > currentTimeService.UTCNow)
					{
						ScheduleCollectTournamentRewardNotifications(leaderboard, tournament);
						return;
					}
				}
			}
		}
	}

}
