/*
 * Shows the detail screen for one tournament leaderboard: title, icon, objective, countdown,
 * rewards, leaderboard, and play or join buttons. Start first uses a pre-tournament preview if
 * PreTournamentService has info. Otherwise it uses the current objective's tournament, and if no
 * objective or tournament is set, it first makes the first active-or-available leaderboard the
 * current objective. SetForTournament stores the tournament, leaderboard and objective that Update
 * and the button handlers read. Update refreshes countdowns every tenth frame and tiles background
 * copies to cover the content. The preview state is cleared when the screen is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils;
using Sticky.Utils.Weave;
using Sticky.Utils.Animations;
using Sticky.Utils.Effects;
using Sticky.Utils.Services;
using Sticky.Utils.Injection;
using Sticky.Utils.Data;
using WeaveUI;

namespace Game
{
	public class TournamentViewV4 : MonoBehaviour, ICommunicant
	{
		[SerializeField]
		GameObject leaderboardRoot;
		[SerializeField]
		GameObject rankBannerRoot;

		[SerializeField]
		LeaderboardListView leaderboardListView;
		[SerializeField]
		RewardListView rewardListView;

		[SerializeField]
		RectTransform contentRoot;
		[SerializeField]
		RectTransform backgroundRoot;
		[SerializeField]
		GameObject backgroundTile;

		[SerializeField]
		Image tourneyIcon;

		[SerializeField]
		UIElement tourneyTitleTextElement;
		[SerializeField]
		UIElement timeLeftTextElement;
		[SerializeField]
		UIElement objectiveTextElement;

		[SerializeField]
		UIElement backButtonElement;
		[SerializeField]
		UIElement playButtonElement;
		[SerializeField]
		UIElement joinButtonElement;

		[SerializeField]
		GameObject tournamentStartsInRoot;

		[SerializeField]
		UIElement tournamentStartsInElement;

		/// <summary>
		/// Each accessor calls UIElement.Get on every read instead of caching the result.
		/// </summary>
		UIElementTextSetting tourneyTitleText { get { return tourneyTitleTextElement.Get<UIElementTextSetting>(); } }
		UIElementTextSetting timeLeftText { get { return timeLeftTextElement.Get<UIElementTextSetting>(); } }
		UIElementTextSetting objectiveText { get { return objectiveTextElement.Get<UIElementTextSetting>(); } }

		StickyButton backButton { get { return backButtonElement.Get<StickyButton>(); } }
		StickyButton playButton { get { return playButtonElement.Get<StickyButton>(); } }
		UIElementTextSetting joinButtonText { get { return joinButtonElement.Get<UIElementTextSetting>(); } }
		StickyButton joinButton { get { return joinButtonElement.Get<StickyButton>(); } }
		UIElementTextSetting tournamentStartsInText { get { return tournamentStartsInElement.Get<UIElementTextSetting>(); } }

		/// <summary>
		/// These fields are set only by SetForTournament. Update checks leaderboard for null so it
		/// does nothing before then.
		/// </summary>
		Tournament tournament;
		TimedLeaderboardConfigData leaderboard;
		ObjectiveConfigData objective;
		IEventDispatcher communicationChannel;
		JoinTournamentService joinTournamentService;
		CurrentObjectiveService currentObjectiveService;
		LocalizationLibrary localizationLibrary;
		TournamentHelper tournamentHelper;

		PreTournamentService preTournamentService;

		protected void Start()
		{
			// Stays hidden unless SetForTournament enters preview mode.
			tournamentStartsInRoot.SetActive(false);

			joinTournamentService = GlobalServiceLocator.Instance.Get<JoinTournamentService>();
			currentObjectiveService = GlobalServiceLocator.Instance.Get<CurrentObjectiveService>();
			localizationLibrary = GlobalServiceLocator.Instance.Get<LocalizationLibrary>();
			tournamentHelper = GlobalServiceLocator.Instance.Get<TournamentHelper>();
			preTournamentService = GlobalServiceLocator.Instance.Get<PreTournamentService>();
			var itemLibrary = GlobalServiceLocator.Instance.Get<ItemLibrary>();

			playButton.onClick.AddListener(OnPlayButtonClickedEvent);
			joinButton.onClick.AddListener(OnJoinButtonClickedEvent);
			backButton.onClick.AddListener(OnBackButtonClickedEvent);

			// The preview path returns early and never reads or changes the current objective.
			if (preTournamentService.HasInfo)
			{
				SetForTournament(preTournamentService.Tournament, preTournamentService.ObjectiveConfig, preTournamentService.TournamentConfig, preTournamentService.Leaderboard, localizationLibrary, itemLibrary);
				return;
			}

			// The fallback makes the first active-or-available leaderboard the current objective
			// so the SetForTournament call below can read it. Both early exits send BackEvent, so
			// the channel must be registered before Start.
			if (currentObjectiveService.CurrentObjective == null || currentObjectiveService.CurrentObjective.AssociatedTournament == null)
			{
				var tournamentService = GlobalServiceLocator.Instance.Get<TournamentService>();
				if (tournamentService.ActiveOrAvailableLeaderboards == null || tournamentService.ActiveOrAvailableLeaderboards.Length == 0)
				{
					//Should never get here
					communicationChannel.Invoke(new BackEvent());
					return;
				}
				var firstLeaderboard = tournamentService.ActiveOrAvailableLeaderboards[0];
				var firstTournament = tournamentService.GetTournament(firstLeaderboard);
				if (firstTournament == null)
				{
					//This should never happen
					communicationChannel.Invoke(new BackEvent());
					return;
				}
				currentObjectiveService.SetObjective(firstTournament, firstLeaderboard);
			}
			// The leaderboard shown is the tournament's ActiveOrAvailableLeaderboard, read from
			// the objective's tournament, not the firstLeaderboard variable above.
			SetForTournament(currentObjectiveService.CurrentObjective.AssociatedTournament, currentObjectiveService.CurrentObjective.ObjectiveConfig, currentObjectiveService.CurrentTournamentConfigData, currentObjectiveService.CurrentObjective.AssociatedTournament.ActiveOrAvailableLeaderboard, localizationLibrary, itemLibrary);
		}

		protected void Update()
		{
			// Both countdown texts are refreshed every tenth frame, whichever one is visible.
			if (leaderboard != null && Time.frameCount % 10 == 0)
			{
				timeLeftText.SetData(localizationLibrary.GetLocalizedShortTimeSpan(leaderboard.GetTimeSpanLeft()));
				tournamentStartsInText.SetData(localizationLibrary.GetLocalizedShortTimeSpan(leaderboard.GetTimeSpawnLeftBeforeStarting()));
				var timeRemaining = leaderboard.GetTimeSpanLeft();
				if (timeRemaining.Ticks < 0)
				{	// if time remaining < 0 dont allow to join nor play it yet until the tourney server sends back that it has ended
					// Nothing on this screen shows these buttons again once they are hidden here.
					joinButtonElement.gameObject.SetActive(false);
					playButtonElement.gameObject.SetActive(false);
				}
			}

			// Adds tile copies until the tracked height is at least the content height plus one
			// tile. For example, with a 1000 content height, 300 tiles and a 0 start, five tiles
			// are added: 300, 600, 900, 1200, 1500. The count restarts from
			// backgroundRoot.sizeDelta.y every frame, so adding stops only if the root's size
			// grows with its children.
			float currentBackgroundHeight = backgroundRoot.sizeDelta.y;
			while (currentBackgroundHeight < (contentRoot.sizeDelta.y + backgroundTile.transform.AsRectTransform().sizeDelta.y))
			{
				var backgroundTileGO = Instantiate(backgroundTile);
				backgroundTileGO.transform.SetParent(backgroundRoot);
				backgroundTileGO.transform.Reset();

				currentBackgroundHeight += backgroundTile.transform.AsRectTransform().sizeDelta.y;
			}
		}

		protected void OnDestroy()
		{
			preTournamentService.Clear();
		}

		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
		{
			this.communicationChannel = communicationChannel;
		}

		void OnPlayButtonClickedEvent()
		{
			// Sets the objective again to the displayed tournament and leaderboard, so the game
			// starts with what this screen shows, whichever path chose it.
			currentObjectiveService.SetObjective(tournament, leaderboard);
			communicationChannel.Invoke(new StartGameEvent());
		}

		void OnBackButtonClickedEvent()
		{
			communicationChannel.Invoke(new BackEvent());
		}

		void OnJoinButtonClickedEvent()
		{
			// Both buttons are locked while the join request is in progress.
			backButton.interactable = false;
			joinButton.interactable = false;

			joinTournamentService.TryJoinTournament(tournament, leaderboard, success =>
			{
				// Unity's bool check on this is false once the object is destroyed, so a late
				// callback does nothing.
				if (!this)
				{
					return; //Destroyed before the load time
				}
				if (success)
				{
					// Multi-run objectives stay on this screen after joining, hide the join
					// button and allow leaving again.
					if (objective.IsSingleRunObjective)
					{
						// Both buttons stay locked because the game is starting.
						communicationChannel.Invoke(new StartGameEvent());
					}
					else
					{
						joinButtonElement.gameObject.SetActive(false);
						backButton.interactable = true;
					}
				}
				else
				{
					// On failure, both buttons are unlocked so the player can retry or leave.
					backButton.interactable = true;
					joinButton.interactable = true;
				}
			});
		}

		void SetForTournament(Tournament tournament, ObjectiveConfigData objective, GameTournamentConfigData tournamentConfig, TimedLeaderboardConfigData leaderboard, LocalizationLibrary localizationLibrary, ItemLibrary itemLibrary)
		{
			this.tournament = tournament;
			this.leaderboard = leaderboard;
			this.objective = objective;
			// The tournament's full leaderboard (its toggle opens it) shows this leaderboard.
			TournamentLeaderboardUI.LeaderboardID = leaderboard.LeaderboardID;

			tourneyTitleText.SetData(tournamentConfig.GetUpdatedTitle(tournament.MetaData));
			if (preTournamentService.HasInfo)
			{
				timeLeftText.SetData(localizationLibrary.GetLocalizedShortTimeSpan(leaderboard.GetTimeSpanLeft()));
			} else
			{
				timeLeftText.SetData(localizationLibrary.GetLocalizedShortTimeSpan(leaderboard.GetTimeSpawnLeftBeforeStarting()));
			}
			objectiveText.SetData(objective.GetUpdatedDescription(tournament.MetaData));
			tourneyIcon.sprite = tournamentConfig.Image;

			// Play needs an unlocked slot, a single-run objective, and either no entry fee or a
			// paid one. Join needs an unlocked slot and an unpaid fee. For example, an unlocked
			// tournament with an unpaid fee of 50 shows only join, with the fee item's sprite and
			// "50".
			var remainingKissesRequiredToUnlockTourneySlot = tournamentHelper.GetRemainingKissesRequiredToUnlockTourneySlot(tournament);
			playButtonElement.gameObject.SetActive(remainingKissesRequiredToUnlockTourneySlot <= 0 && objective.IsSingleRunObjective && (!leaderboard.HasEntryFee || leaderboard.EntryFeePaid));
			joinButtonElement.gameObject.SetActive(remainingKissesRequiredToUnlockTourneySlot <= 0 && leaderboard.HasEntryFee && !leaderboard.EntryFeePaid);
			if (leaderboard.HasEntryFee && !leaderboard.EntryFeePaid)
			{
				joinButtonText.SetImageVariable("image", itemLibrary.GetSprite(leaderboard.EntryFeeItem), ImageParam.SPRITE, 1);
				joinButtonText.SetVariable("value", leaderboard.EntryFeeQuantity.ToString());
			}

			// GlobalPlayerRank is read here before leaderboardListView.Initialize runs below, so
			// the reward list gets whatever rank the view holds at this point.
			rewardListView.Initialize(leaderboard, leaderboardListView.GlobalPlayerRank);
			// Preview mode hides the rank banner, the leaderboard, both buttons and the time-left
			// text, and shows the starts-in block. The leaderboard list is never initialized in
			// this mode.
			if (preTournamentService.HasInfo)
			{
				rankBannerRoot.SetActive(false);
				leaderboardRoot.SetActive(false);
				tournamentStartsInRoot.SetActive(true);
				joinButtonElement.gameObject.SetActive(false);
				playButtonElement.gameObject.SetActive(false);
				tournamentStartsInRoot.SetActive(true);
				timeLeftTextElement.gameObject.SetActive(false);
			} else
			{
				tournamentStartsInRoot.SetActive(false);
				leaderboardListView.Initialize(leaderboard, objective.TimeIsScore);
			}
		}
	}
}
