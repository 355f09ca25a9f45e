/*
 * Drives the in-game top bar: the kiss count, objective progress against its goal, and a timer for
 * timed objectives. Awake pulls the stat logger, current objective and popup service from the
 * global service locator and hooks stat, kiss, pause and biomechanic-state events; OnDestroy
 * unhooks them. Each frame, Update refreshes the goal, progress and timer texts from the
 * objective. The first Idle state stores the kiss icon's screen position in a static field that
 * GetKissPos returns.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

using Sticky.Utils;
using Sticky.Utils.PlayerScripts;
using Sticky.Utils.UnityUI;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;

namespace Game
{
	public class InGameHUD : MonoBehaviour
	{
		[SerializeField]
		private BiomechanicStateHandler biomechanicStateHandler;

		[SerializeField]
		private RectTransform canvasRect;
		[SerializeField]
		private RelativeCanvasScaler relativeCanvasScaler;
		[SerializeField]
		private RectTransform kissIconRectTransform;
		[SerializeField]
		private UIElement kissesTextElement;
		[SerializeField]
		private UIElement scoreIntTextElement;
		[SerializeField]
		private UIElement totalScoreIntTextElement;
		[SerializeField]
		private UnityEngine.UI.Image objectiveIcon;
		[SerializeField]
		private UIElement pauseButtonElement;
		[SerializeField]
		private UIElement scoreTimeTextElement;
		[SerializeField]
		private RectTransform topBarRectTransform;
		[SerializeField]
		private Animator timeAnimator;
		[SerializeField]
		private Animator kissAmountAnimator;
		[SerializeField]
		private Animator scorecountAmountAnimator;
		[SerializeField]
		private Animator canvasAnimator;
		[SerializeField]
		[FormerlySerializedAs("camera")]
		private Camera uiCamera;

		[SerializeField]
		private UIElement kissAdd;

		/// <summary>
		/// Static, so it is shared by every HUD instance and keeps its value after this HUD is
		/// destroyed; it stays (0, 0) until the first Idle state is seen.
		/// </summary>
		static Vector2 kissScreenPos = new Vector2( 0, 0 );

		private UIElementTextSetting kissesText => kissesTextElement.Get<UIElementTextSetting>();
		private UIElementTextSetting scoreIntText => scoreIntTextElement.Get<UIElementTextSetting>();
		private UIElementTextSetting totalScoreIntText => totalScoreIntTextElement.Get<UIElementTextSetting>();
		private StickyButton pauseButton => pauseButtonElement.Get<StickyButton>();
		private UIElementTextSetting scoreTimeText => scoreTimeTextElement.Get<UIElementTextSetting>();
		private UIElementTextColorSetting scoreTimeColor => scoreTimeTextElement.Get<UIElementTextColorSetting>("color");
		private UIElementTextSetting kissAddTest => kissAdd.Get<UIElementTextSetting>();

		private StatLogger statLogger;
		private BaseObjective objective;
		private GamePopupService gamePopupService;
		private string scoreTimeString;
		/// <summary>
		/// Starts at -1 so the first SetScoreText call writes the progress and fires the count
		/// animation, unless Progress itself is -1.
		/// </summary>
		private int prevProgress = -1;
		/// <summary>
		/// Cleared once the ten-second warning sound has started, so that sound is sent only once
		/// per HUD.
		/// </summary>
		private bool runOnceSoundTrigger = true;

		protected void Awake()
		{
			statLogger = GlobalServiceLocator.Instance.Get<StatLogger>();
			objective = GlobalServiceLocator.Instance.Get<CurrentObjectiveService>().CurrentObjective;
			gamePopupService = GlobalServiceLocator.Instance.Get<GamePopupService>();

			GlobalServiceLocator.Instance.Get<GlobalEvents>().Subscribe<LadyKissedEvent>(OnLadyKissedEvent);

			pauseButton.onClick.AddListener(OnPauseButtonClickedEvent);

			// Removing before adding leaves exactly one registration of this handler on the
			// logger.
			statLogger.StatChangedEvent -= OnStatChangedEvent;
			statLogger.StatChangedEvent += OnStatChangedEvent;

			kissesText.SetData( "0" );

			// The timer panel (the text's parent) is shown only for time-based or time-limit
			// objectives, and it starts as 00:00:000.
			if (!(objective is ITimeBasedObjective) && !(objective is ITimeLimitObjective))
			{
				scoreTimeTextElement.transform.parent.gameObject.SetActive(false);
			} else
			{
				scoreTimeTextElement.transform.parent.gameObject.SetActive(true);
				scoreTimeText.SetData(string.Format("{0:00}:{1:00}:{2:000}", 0, 0, 0));
			}
			objectiveIcon.sprite = objective.ObjectiveConfig.TopBarIcon;

			biomechanicStateHandler.BiomechanicStateEnteredEvent -= OnBiomechanicStateEnteredEvent;
			biomechanicStateHandler.BiomechanicStateEnteredEvent += OnBiomechanicStateEnteredEvent;
		}

		protected void OnBiomechanicStateEnteredEvent( string state )
		{
			// Only the first Idle state counts: the handler removes itself, so later states do not
			// move the stored position.
			if( "Idle" == state ) {
				kissScreenPos = uiCamera.WorldToScreenPoint( kissIconRectTransform.position );

				biomechanicStateHandler.BiomechanicStateEnteredEvent -= OnBiomechanicStateEnteredEvent;
			}
			
		}

		protected void Start()
		{
			// Reports the top bar height as a fraction of the canvas height, e.g. 120 / 1920 =
			// 0.0625.
			GlobalServiceLocator.Instance.Get<TopBarHeightService>().SetBarHeight(topBarRectTransform.rect.height / canvasRect.sizeDelta.y);
		}

		protected void Update()
		{
			UpdateTourneyProgressScore();
		}

		protected void OnDestroy()
		{
			statLogger.StatChangedEvent -= OnStatChangedEvent;
			biomechanicStateHandler.BiomechanicStateEnteredEvent -= OnBiomechanicStateEnteredEvent;
			// Sends the timer stop sound on teardown, so the warning sound started in
			// SetScoreTimeText is stopped when the HUD goes away.
			GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new UIAudioEvent("LEVEL_TIMER_EXPIRES_STOP"));
			GlobalServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<LadyKissedEvent>(OnLadyKissedEvent);
		}

		private void OnStatChangedEvent(string id, string type, float oldAmount, float newAmount)
		{
			if (type == "SessionKissesReceived")
			{
				// Shows the total over all stats of this type rather than newAmount, so several
				// kiss stats add up.
				kissesText.SetData(statLogger.GetTotalForStatsOfType("SessionKissesReceived").ToString());				
			}
		}

		private void OnLadyKissedEvent(LadyKissedEvent evt)
		{
			
			// Always shows "+ 1" for each event, whatever the event carries.
			kissAddTest.SetData("+ 1");

			kissAmountAnimator.SetTrigger("isAdding");
		}

		private void UpdateTourneyProgressScore()
		{
			SetTotalScoreText();
			SetScoreText();
			SetScoreTimeText();
		}

		private void SetTotalScoreText()
		{
			string scoreString = "/";
			if (objective is IReachableObjective)
			{
				scoreString = scoreString + ((IReachableObjective)objective).Goal + "";		
			} else
			{
				// Objectives without a goal hide the total element, but the "/-1" text is still
				// written to it.
				totalScoreIntTextElement.gameObject.SetActive(false);
				scoreString = scoreString + "-1"; 
			}

			totalScoreIntText.SetData(scoreString);
		}

		private void SetScoreText()
		{
			if (prevProgress != objective.Progress)
			{
				scoreIntText.SetData(objective.Progress + "");
				scorecountAmountAnimator.SetTrigger("isAdding");
				prevProgress = objective.Progress;
			}
		}

		private void SetScoreTimeText()
		{
			// Time-limit is tested first, so an objective that is both kinds shows a countdown,
			// not elapsed time.
			if(objective is ITimeLimitObjective)
			{
                ITimeLimitObjective timeLimitObjective = objective as ITimeLimitObjective;

				// The remaining time is cast to float and rounded to whole milliseconds before
				// formatting.
				int ms = Mathf.RoundToInt((float) timeLimitObjective.TimeRemaining.TotalMilliseconds);
				string scoreString = BaseObjective.GetScoreString(true, ms);

				scoreTimeText.SetData(scoreString);

				// Once time is up, the stop sound is sent on every frame and the method returns
				// before the animator line, so CanPulse keeps its last value.
				if (timeLimitObjective.TimeRemaining.TotalSeconds <= 0)
				{
					GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new UIAudioEvent("LEVEL_TIMER_EXPIRES_STOP"));
					return;
				}
				else
				{
					if (runOnceSoundTrigger)
					{
						// Within the last ten seconds, e.g. with 9.8 remaining, the warning sound
						// starts once.
						if (timeLimitObjective.TimeRemaining.TotalSeconds <= 10)
						{
							runOnceSoundTrigger = false;
							GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new UIAudioEvent("LEVEL_TIMER_EXPIRES_START"));
						}
					}
				}

				timeAnimator.SetBool("CanPulse", timeLimitObjective.TimeRemaining.TotalSeconds <= 10);
			} 
			else if(objective is ITimeBasedObjective)
			{
                ITimeBasedObjective timeBasedObjective = objective as ITimeBasedObjective;

				int ms = Mathf.RoundToInt((float) timeBasedObjective.TimeTaken.TotalMilliseconds);
				string scoreString = BaseObjective.GetScoreString(true, ms);

				scoreTimeText.SetData(scoreString);
			}
		}

		private void OnPauseButtonClickedEvent()
		{
			gamePopupService.ClosePopups();
			gamePopupService.PauseGame();
		}

		/// <summary>
		/// Returns the kiss icon's screen position captured on the first Idle state, or (0, 0)
		/// before that.
		/// </summary>
		public static Vector2 GetKissPos()
		{
			return kissScreenPos;
		}

	}
}
