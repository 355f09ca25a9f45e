/*
 * Builds a scrolling list of tournament tickets for whichever of three tabs (active, completed,
 * upcoming) the shared CurrentTournamentOverviewView service reports, and rebuilds the list
 * whenever that service raises ViewSwitchedEvent. Awake resolves services, connects the three
 * toggles to SwitchView and the back button to the communication channel, turns on the toggle that
 * matches the current view, and builds the first list. Each ticket is marked as viewed in local
 * data, created hidden until the first reveal, and stored in entries in layout order. Update
 * removes tickets whose leaderboard has ended, starts a staggered slide-in once the canvas
 * animator reaches its idle-in-screen state, and refreshes the tab counters and the empty-list
 * message. Each ticket gets whatever channel is stored at the moment it is created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sticky.Utils;
using UnityEngine.UI;
using Sticky.Utils.Weave;
using Sticky.Utils.Services;
using Sticky.Utils.Injection;
using Sticky.Utils.Data;
using Sticky.Utils.Effects;
using Sticky.Utils.Score;
using Sticky.Utils.Animations;

namespace Game
{
	public class TournamentOverviewV4 : MonoBehaviour, ICommunicant
	{
		[SerializeField]
		GameObject tourneyEntryPrefab;
		[SerializeField]
		RectTransform contentRoot;

		[SerializeField]
		UIElement backButtonElement;

		[SerializeField]
		GameObject noTourneysAvailableTextGO;

		[SerializeField]
		UIElement activeTournamentToggleElement;
		[SerializeField]
		UIElement completedTournamentToggleElement;
		[SerializeField]
		UIElement futureTournamentToggleElement;
		[SerializeField]
		ToggleGroup toggleGroup;

		/// <summary>
		/// Each accessor calls UIElement.Get on every read instead of caching the result. Each
		/// toggle element supplies both its toggle and the text setting that shows its count.
		/// </summary>
		StickyButton backButton { get { return backButtonElement.Get<StickyButton>(); } }

		StickyToggle activeTournamentToggle { get { return activeTournamentToggleElement.Get<StickyToggle>(); } }
		UIElementTextSetting activeTournamentText { get { return activeTournamentToggleElement.Get<UIElementTextSetting>(); } }
		StickyToggle completedTournamentToggle { get { return completedTournamentToggleElement.Get<StickyToggle>(); } }
		UIElementTextSetting completedTournamentText { get { return completedTournamentToggleElement.Get<UIElementTextSetting>(); } }
		StickyToggle futureTournamentToggle { get { return futureTournamentToggleElement.Get<StickyToggle>(); } }
		UIElementTextSetting futureTournamentText { get { return futureTournamentToggleElement.Get<UIElementTextSetting>(); } }

		IEventDispatcher communicationChannel;


		/// <summary>
		/// The active and upcoming counts are numbers of slot keys in the dictionaries, including a
		/// -1 key if one is present, not numbers of tournaments. The completed count is the number
		/// of pending-reward pairs.
		/// </summary>
		int availableLeaderboardsCount { get { return availableLeaderboards.Count; } }
		int completedLeaderboardsCount { get { return pendingRewards.Count; } }
		int futureLeaderboardCount { get{ return futureLeaderboards.Count; } }

		ConfigDataObjectives configDataObjectives;
		ConfigDataTournaments configDataTournaments;
		TournamentHelper tournamentHelper;
		List<TournamentOverviewEntryV4> entries = new List<TournamentOverviewEntryV4>();
		/// <summary>
		/// Maps a slot index to tournament/leaderboard pairs. SetTournaments reads keys 0 to 9 and
		/// AddDebugTourneys reads key -1. The whole dictionary is replaced on every SetTournaments
		/// call.
		/// </summary>
		Dictionary<int, List<KeyValuePair<Tournament, TimedLeaderboardConfigData>>> availableLeaderboards = 
			new Dictionary<int, List<KeyValuePair<Tournament, TimedLeaderboardConfigData>>>();
		Dictionary<int, List<KeyValuePair<Tournament, TimedLeaderboardConfigData>>> futureLeaderboards = 
			new Dictionary<int, List<KeyValuePair<Tournament, TimedLeaderboardConfigData>>>();
		List<KeyValuePair<Tournament, TimedLeaderboardConfigData>> pendingRewards = 
			new List<KeyValuePair<Tournament, TimedLeaderboardConfigData>>();
		LocalDataManager localDataManager;
		/// <summary>
		/// A persistent packet keyed by tournament ID, in which each shown leaderboard ID is set to
		/// true.
		/// </summary>
		DataPacket tournamentViewedData;
		CurrentTournamentOverviewView currentTournamentOverviewView;
		Animator canvasAnimator;

		/// <summary>
		/// isOpen is set once the reveal check has run for the current list, and ResetTournaments
		/// clears it. firstShowed becomes true when the reveal coroutine starts. After that, new
		/// tickets are created active and Update never starts another reveal.
		/// </summary>
		bool isOpen;
		Coroutine showTournamentsCoroutine;
		/// <summary>
		/// A temporary spacer that the reveal coroutine inserts into contentRoot and then shrinks.
		/// </summary>
		GameObject puppeteer;
		bool firstShowed;

		protected void Awake()
		{
			localDataManager = GlobalServiceLocator.Instance.Get<LocalDataManager>();
			tournamentViewedData = localDataManager.GetDataPacket("TournamentLeaderboardsViewed", true);
			canvasAnimator = gameObject.GetComponentInChildren<Canvas>().GetComponent<Animator>();

			configDataObjectives = GlobalServiceLocator.Instance.Get<ConfigDataObjectives>();
			configDataTournaments = GlobalServiceLocator.Instance.Get<ConfigDataTournaments>();

			tournamentHelper = GlobalServiceLocator.Instance.Get<TournamentHelper>();

			currentTournamentOverviewView = GlobalServiceLocator.Instance.Get<CurrentTournamentOverviewView>();

			// Unsubscribing first keeps at most one ViewSwitched handler from this instance on the
			// event.
			currentTournamentOverviewView.ViewSwitchedEvent -= ViewSwitched;
			currentTournamentOverviewView.ViewSwitchedEvent += ViewSwitched;

			backButton.onClick.AddListener(OnBackButtonClickedEvent);

			// Each listener acts only when its toggle turns on. The toggle group switches the
			// other toggles off, and those off events are ignored, so SwitchView runs once per tab
			// change.
			activeTournamentToggle.onValueChanged.AddListener(x => { if (x) { currentTournamentOverviewView.SwitchView(CurrentTournamentOverviewView.View.ACTIVE); } });
			completedTournamentToggle.onValueChanged.AddListener(x => { if (x) { currentTournamentOverviewView.SwitchView(CurrentTournamentOverviewView.View.COMPLETED); } });
			futureTournamentToggle.onValueChanged.AddListener(x => { if (x) { currentTournamentOverviewView.SwitchView(CurrentTournamentOverviewView.View.UPCOMING); } });

			activeTournamentToggle.group = toggleGroup;
			completedTournamentToggle.group = toggleGroup;
			futureTournamentToggle.group = toggleGroup;

			// Restores the tab that matches the view already stored in the shared service.
			switch (currentTournamentOverviewView.CurrentView)
			{
				case CurrentTournamentOverviewView.View.ACTIVE:
					activeTournamentToggle.isOn = true;
					break;
				case CurrentTournamentOverviewView.View.COMPLETED:
					completedTournamentToggle.isOn = true;
					break;
				case CurrentTournamentOverviewView.View.UPCOMING:
					futureTournamentToggle.isOn = true;
					break;
				default:
					break;
			}

			SetTournaments();
			activeTournamentToggle.Select();
		}

		protected void Update()
		{
			// Prunes ended leaderboards on every 15th frame (frames 15, 30, 45 and so on), not on
			// every frame.
			if (Time.frameCount % 15 == 0)
			{
				UpdateTournamentEntries();
			}
			// Runs only while both isOpen and firstShowed are false and the animator's base layer
			// is in IdleInScreen. With no entries, isOpen is still set, so this list gets no
			// reveal. firstShowed stays false in that case, so a later view switch that has
			// tickets can still trigger one.
			if (!isOpen && !firstShowed && canvasAnimator.GetCurrentAnimatorStateInfo(0).IsName("IdleInScreen"))
			{
				isOpen = true;
				if (entries != null && entries.Count > 0)
				{
					// The spacer of an earlier reveal is destroyed here because a stopped
					// coroutine never reaches its own Destroy call.
					if (showTournamentsCoroutine != null)
					{
						if (puppeteer != null)
						{
							Destroy(puppeteer);
						}
						StopCoroutine(showTournamentsCoroutine);
					}
					showTournamentsCoroutine = StartCoroutine(AnimateTournamentTickets());
				}
			}
			// The counters and the empty-list message are refreshed on every frame, so they follow
			// each rebuild and each pruning.
			UpdateTournamentCounters();
			if (entries.Count == 0)
			{
				noTourneysAvailableTextGO.SetActive(true);
			}
			else
			{
				noTourneysAvailableTextGO.SetActive(false);
			}
		}


		protected void OnDestroy()
		{
			currentTournamentOverviewView.ViewSwitchedEvent -= ViewSwitched;
		}

		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
		{
			this.communicationChannel = communicationChannel;
		}

		/// <summary>
		/// Shows nothing when a count is zero and "(n)" otherwise. For example, 3 available slots
		/// give "(3)".
		/// </summary>
		void UpdateTournamentCounters()
		{
			activeTournamentText.SetVariable("value", availableLeaderboardsCount <= 0 ? string.Empty : "(" + availableLeaderboardsCount + ")");
			completedTournamentText.SetVariable("value", completedLeaderboardsCount <= 0 ? string.Empty : "(" + completedLeaderboardsCount + ")");
			futureTournamentText.SetVariable("value", futureLeaderboardCount <= 0 ? string.Empty : "(" + futureLeaderboardCount + ")");
		}
		/// <summary>
		/// Every switch rebuilds the list from the service's CurrentView, whichever view is passed
		/// in.
		/// </summary>
		void ViewSwitched(CurrentTournamentOverviewView.View nextView)
		{
			ResetTournaments();
		}

		/// <summary>
		/// Destroy only takes effect at the end of the frame. Clearing entries right away keeps old
		/// tickets out of the new list. isOpen is reset after the rebuild so that Update runs the
		/// reveal check again.
		/// </summary>
		void ResetTournaments()
		{
			foreach (var entry in entries)
			{
				Destroy(entry.gameObject);
			}
			entries.Clear();
			SetTournaments();
			isOpen = false;
		}

		void OnBackButtonClickedEvent()
		{
			communicationChannel.Invoke(new BackEvent());
		}

		/// <summary>
		/// Reloads all three collections on every call, whichever view is shown, so all three
		/// counters stay current. It appends to entries without clearing them, so callers must
		/// clear first, as ResetTournaments does. For active and upcoming, each slot from 0 to 9
		/// contributes at most one ticket: the first pair whose objective config is single-run. For
		/// example, a slot holding [multi-run A, single-run B, single-run C] yields only B, and
		/// missing slots are skipped.
		/// </summary>
		void SetTournaments()
		{
			var tourneySlotCount = 10;
			pendingRewards = tournamentHelper.GetTournamentLeaderboardsWithPendingRewards();
			availableLeaderboards = tournamentHelper.GetAvailableTournamentsPerSlot();
			futureLeaderboards = tournamentHelper.GetFutureTournamentsPerSlot();
			switch (currentTournamentOverviewView.CurrentView)
			{
				case CurrentTournamentOverviewView.View.ACTIVE:
					for (int i = 0; i < tourneySlotCount; i++)
					{
						if (!availableLeaderboards.ContainsKey(i))
						{
							continue;
						}
						var list = availableLeaderboards[i];
						foreach (var pair in list)
						{
							var configData = tournamentHelper.GetTournamentObjectiveConfig(pair.Key);
							if (configData != null && configData.IsSingleRunObjective)
							{
								SetTournament(pair.Key, pair.Value, TournamentOverviewEntryV4.TYPE.ACTIVE);
								break;
							}
						}
					}
					AddDebugTourneys(availableLeaderboards, false);
					break;
				case CurrentTournamentOverviewView.View.UPCOMING:
					for (int i = 0; i < tourneySlotCount; i++)
					{
						if (!futureLeaderboards.ContainsKey(i))
						{
							continue;
						}
						var list = futureLeaderboards[i];
						foreach (var pair in list)
						{
							var configData = tournamentHelper.GetTournamentObjectiveConfig(pair.Key);
							if (configData != null && configData.IsSingleRunObjective)
							{
								SetTournament(pair.Key, pair.Value, TournamentOverviewEntryV4.TYPE.FUTURE);
								break;
							}
						}
					}
					AddDebugTourneys(futureLeaderboards, true);
					break;
				// Completed tickets come from every pending-reward pair, with no single-run filter
				// and no slot limit.
				case CurrentTournamentOverviewView.View.COMPLETED:
					foreach (var pair in pendingRewards)
					{
						SetTournament(pair.Key, pair.Value, TournamentOverviewEntryV4.TYPE.COMPLETED);
					}
					break;
			}

		}

		/// <summary>
		/// Unlike the numbered slots, key -1 adds every single-run tournament in its list, not just
		/// the first one. It uses each tournament's ActiveOrAvailableLeaderboard instead of the
		/// pair's value. isUpcoming chooses FUTURE or ACTIVE as the ticket type.
		/// </summary>
		void AddDebugTourneys(Dictionary<int, List<KeyValuePair<Tournament, TimedLeaderboardConfigData>>> debugTournaments, bool isUpcoming)
		{
			if (debugTournaments.ContainsKey(-1))
			{
				var debugList = debugTournaments[-1];
				foreach (var pair in debugList)
				{
					var configData = tournamentHelper.GetTournamentObjectiveConfig(pair.Key);
					if (configData != null && configData.IsSingleRunObjective)
					{
						SetTournament(pair.Key, pair.Key.ActiveOrAvailableLeaderboard, isUpcoming ? TournamentOverviewEntryV4.TYPE.FUTURE : TournamentOverviewEntryV4.TYPE.ACTIVE);
					}
				}
			}
		}

		void SetTournament(Tournament tournament, TimedLeaderboardConfigData leaderboard, TournamentOverviewEntryV4.TYPE type)
		{
			// The viewed flag is set and saved once per ticket before it is created, so building a
			// tab marks each listed leaderboard as viewed even before it is revealed.
			var data = tournamentViewedData.GetDataContainer(tournament.ID, null, true);
			data.Set(leaderboard.LeaderboardID, true);
			localDataManager.Save(tournamentViewedData);

			var entryGO = Instantiate(tourneyEntryPrefab);
			// Tickets stay hidden until the reveal coroutine activates them one by one.
			if (!firstShowed)
			{
				entryGO.SetActive(false);
			}
			var entry = entryGO.GetComponent<TournamentOverviewEntryV4>();
			entry.Initialize(tournament, leaderboard, configDataObjectives.GetConfig(tournament.GetObjective()), new GameTournamentConfigData(configDataTournaments.GetConfig(tournament.TournamentConfigID)), type);
			entry.RegisterCommunicationChannel(communicationChannel);
			// Parenting order decides layout order, which matches the order of entries that the
			// reveal relies on.
			entry.transform.SetParent(contentRoot);
			entry.transform.Reset();
			entries.Add(entry);
		}

		void UpdateTournamentEntries()
		{
			RemoveFinishedTournaments();
			CheckForNewTournamentsAndRefresh();
		}

		void RemoveFinishedTournaments()
		{
			// Iterating backwards lets removal happen without skipping the next ticket. Completed
			// tickets are kept even though their leaderboards have ended.
			for (int i = entries.Count - 1; i >= 0; i--)
			{
				var entry = entries[i];
				if (entry.Leaderboard.HasEnded && entry.CurrentType != TournamentOverviewEntryV4.TYPE.COMPLETED)
				{
					Destroy(entry.gameObject);
					entries.Remove(entry);
				}
			}
		}

		void CheckForNewTournamentsAndRefresh()
		{

		}

		/// <summary>
		/// Needs at least one entry, because the ticket height is read from entries[0] and used for
		/// every ticket. For each ticket in turn, the coroutine activates it, moves the spacer to
		/// sibling index i just above it, and shrinks the spacer so the ticket slides up into
		/// place. The starting height is the viewport height minus the tickets already shown. For
		/// example, with a 1000 viewport and 200 tickets, the spacer starts at 1000 for ticket 0,
		/// 800 for ticket 1 and 600 for ticket 2.
		/// </summary>
		IEnumerator AnimateTournamentTickets()
		{
			firstShowed = true;
			puppeteer = new GameObject();
			puppeteer.name = "Puppeteer";
			var puppeteerLayoutElement = puppeteer.AddComponent<LayoutElement>();
			puppeteer.transform.SetParent(contentRoot);

			var preferredHeight = contentRoot.transform.parent.GetComponent<RectTransform>().rect.height;
			var ticketheights = entries[0].gameObject.GetComponent<LayoutElement>().preferredHeight;
			float progress = 0;
			float maxVisibleHeight = 0;
			for (int i = 0, entriesCount = entries.Count; i < entriesCount; i++)
			{
				// entries.Count is read again here because pruning or a rebuild can shrink the
				// list while the coroutine waits between frames.
				if (entries.Count - 1 >= i)
				{
					
					var tournamentEntry = entries[i];
					tournamentEntry.gameObject.SetActive(true);
					puppeteer.transform.SetSiblingIndex(i);

					maxVisibleHeight = preferredHeight - (ticketheights * i);
					puppeteerLayoutElement.preferredHeight = maxVisibleHeight;
					// progress rises by 0.05 per frame, so each ticket's slide lasts about twenty
					// frames before progress resets for the next one.
					while (progress <= 1)
					{
						puppeteerLayoutElement.preferredHeight = Easing.EaseOutExpo(maxVisibleHeight, 0, progress);
						progress += 0.05f;
						yield return null;
					}
					progress = 0;
				}
			}
			// The spacer is removed after the last ticket so it leaves no gap in the layout.
			Destroy(puppeteer);
		}
	}
}
