/*
 * Shows one achievement notification card and plays its slide-in and slide-out animations. Its
 * coroutines return only once the animator has reached the named states. Initialize must be called
 * before the card is shown or clicked, since the click handler passes the stored achievement to
 * the clicked-notification service. RegisterCommunicationChannel must also be called before a
 * click, because the handler then raises GoToAchievementScreenEvent on that channel.
 */
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.PlayerScripts;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class AchievementNotificationElementV5 : MonoBehaviour, ICommunicant
	{
        [SerializeField]
        private UIElement titleTextElement;

        [SerializeField]
        private UIElement progressBarElement;

        [SerializeField]
        private Image achievementIcon;

        [SerializeField]
        private Animator notificationAnimator;

        [SerializeField]
        private BiomechanicStateHandler biomechanicStateHandler;

        [SerializeField]
        private StickyButton achievementNotificationButton;

        private UIElementTextSetting titleTextSetting
        {
            get { return titleTextElement.Get<UIElementTextSetting>(); }
        }

        private UIElementTextSetting progressBarText
        {
            get { return progressBarElement.Get<UIElementTextSetting>(); }
        }

	    private IEventDispatcher communicationChannel;

	    private Achievement currentAchievement;

        private AchivementNotificationClickedService achivementNotificationClickedService;

	    protected void Awake()
	    {
	        achivementNotificationClickedService = GlobalServiceLocator.Instance.Get<AchivementNotificationClickedService>();
	        achievementNotificationButton.onClick.AddListener(OnAchievementNotificationClicked);
	    }

	    public void Initialize(Achievement achievement)
	    {
            currentAchievement = achievement;
            titleTextSetting.SetData(achievement.Title);
            // Shows raw progress over goal, for example "4/10".
            progressBarText.SetData(string.Format("{0}/{1}", achievement.Progress, achievement.Goal));
            achievementIcon.sprite = achievement.Image;
	    }

        public IEnumerator AnimateIntoFirstSlot()
	    {
            notificationAnimator.SetTrigger("slideIntoSlot1");
            // Waits for SlideIn and then Moving in turn, so the caller resumes only after the card
            // has entered and moved on.
            yield return biomechanicStateHandler.WaitUntillIsInState("SlideIn");
            yield return biomechanicStateHandler.WaitUntillIsInState("Moving");
	    }

        public IEnumerator AnimateOutOfFirstSlot()
        {
            notificationAnimator.SetTrigger("slideOutSlot1");
            yield return biomechanicStateHandler.WaitUntillIsInState("SlideOut");
        }

	    public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
	    {
	        this.communicationChannel = communicationChannel;
	    }

	    /// <summary>
	    /// Records the clicked achievement before asking to navigate to the achievement screen.
	    /// </summary>
	    private void OnAchievementNotificationClicked()
	    {
	        achivementNotificationClickedService.AchievementNotificationClicked(currentAchievement);
	        communicationChannel.Invoke(new GoToAchievementScreenEvent());
	    }
	}
}
