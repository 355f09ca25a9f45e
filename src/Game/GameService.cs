using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The run, scoped to the flow's game state: it counts the time played while the run goes on, is
    /// not paused and its goal is not reached, and ends with the player's death or once its goal is celebrated. The player wears the equipped outfit
    /// (CharacterService); the camera is the one the game's screen holds. Its end moves the flow on from the game state (NextEvent on the state's channel); a run
    /// that a button quits goes back to the menu (BackEvent), one it restarts starts again (StartGameEvent).
    /// </summary>
    public class GameService : BasicScopedService, ICommunicant
    {
        private static readonly Vector3 StartPosition = new Vector3(0f, -3.4f, 0f);
        // The goal screen's camera pan and dimming (MainCamera, GoalReachedScreen) take 1.15 s; then it is read.
        private const float GOAL_SCREEN_TIME = 2f;

        private readonly GlobalEvents globalEvents;
        private float goalScreenTime;
        private IEventDispatcher communicationChannel;
        private Player player;
        private MainCamera mainCamera;

        public GameService(GlobalEvents globalEvents, UnityCallbackService unityCallbackService)
        {
            this.globalEvents = globalEvents;
            unityCallbackService.UpdateEvent += Update;
        }

        public float TimePlayed { get; private set; }

        public bool IsGameEnded { get; private set; }

        public bool IsObjectiveReached { get; private set; }

        /// <summary>
        /// Paused while the game's time stands still.
        /// </summary>
        public bool IsPaused
        {
            get { return Time.timeScale == 0f; }
        }

        public Player Player
        {
            get
            {
                if (player == null)
                {
                    player = Object.FindObjectOfType<Player>();
                }
                return player;
            }
        }

        public MainCamera MainCamera
        {
            get
            {
                if (mainCamera == null)
                {
                    mainCamera = Object.FindObjectOfType<MainCamera>();
                }
                return mainCamera;
            }
        }

        public override void Start()
        {
            base.Start();
            TimePlayed = 0f;
            IsGameEnded = false;
            IsObjectiveReached = false;
            player = null;
            mainCamera = null;
            if (Player != null)
            {
                Player.Initialize(GlobalServiceLocator.Instance.Get<GameSettingsService>().ShouldRespawnInsteadOfDying);
            }
            // The run's player wears the equipped outfit (and trail), on the screen's start platform.
            player = GlobalServiceLocator.Instance.Get<CharacterService>().SpawnCharacter(StartPosition);
            globalEvents.Subscribe<GameEndedEvent>(OnGameEndedEvent);
            globalEvents.Invoke(new GameStartedEvent());
        }

        public override void Stop()
        {
            globalEvents.Unsubscribe<GameEndedEvent>(OnGameEndedEvent);
            // The run's boosts end with it: its player, destroyed at the frame's end, would end them after a replay's player is spawned.
            foreach (Boost boost in GlobalServiceLocator.Instance.Get<BoostConfigService>().Boosts)
            {
                GlobalServiceLocator.Instance.Get<BoostService>().DeactivateBoost(boost.BoostConfig.BoostType);
            }
            GlobalServiceLocator.Instance.Get<CharacterService>().Stop();
            base.Stop();
        }

        /// <summary>
        /// Ends the run with the player's death; only the first call counts.
        /// </summary>
        public void GameOver()
        {
            EndRun(true);
        }

        /// <summary>
        /// Ends the run, with the player's death or not, and moves on to the result; only the first call counts.
        /// </summary>
        private void EndRun(bool playerDied)
        {
            if (IsGameEnded)
            {
                return;
            }
            IsGameEnded = true;
            globalEvents.Invoke(new GameEndedEvent(TimePlayed, playerDied, false, false));
            if (communicationChannel != null)
            {
                communicationChannel.Invoke(new NextEvent());
            }
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        /// <summary>
        /// Marks the objective reached and raises GoalReachedEvent, once a run; the player stops and the goal
        /// screen shows, and once it has (GOAL_SCREEN_TIME of game time) the run ends without a death.
        /// </summary>
        public void CelebrateObjectiveReached()
        {
            if (IsObjectiveReached)
            {
                return;
            }
            IsObjectiveReached = true;
            goalScreenTime = 0f;
            globalEvents.Invoke(new GoalReachedEvent());
        }

        /// <summary>
        /// Ends the run that a button quits or restarts (GameEndingButtonEventSender) and moves the flow on.
        /// </summary>
        private void OnGameEndedEvent(GameEndedEvent evt)
        {
            if (!evt.QuitsGame && !evt.RestartsGame)
            {
                return;
            }
            IsGameEnded = true;
            if (communicationChannel != null)
            {
                communicationChannel.Invoke(evt.QuitsGame ? (FlowEvent)new BackEvent() : new StartGameEvent());
            }
        }

        private void Update()
        {
            if (IsRunning && !IsGameEnded && !IsPaused)
            {
                // The time played stops at the goal (a time-based objective's score); its screen then shows.
                if (!IsObjectiveReached)
                {
                    TimePlayed += Time.deltaTime;
                }
                else if ((goalScreenTime += Time.deltaTime) >= GOAL_SCREEN_TIME)
                {
                    EndRun(false);
                }
            }
        }
    }
}
