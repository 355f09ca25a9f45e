/*
 * Drives one row on the achievement screen and its reward claim. Awake hides every state-dependent
 * object. Initialize then shows only what one of three states needs: in progress, complete and
 * claimable, or complete and already claimed according to the reward service's cached claim data.
 * Pressing claim sends a request to the reward service. On success a reward popup appears, and the
 * row raises RewardClaimedEvent once its animator reaches the claimed and idle states. A failed
 * claim goes through the error dialog, which can retry, give up, or treat an already-claimed
 * reward as done.
 */
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.PlayerScripts;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class AchievementScreenContentItemV5 : MonoBehaviour
    {
        [SerializeField]
        private UIElement titleTextElement;

        [SerializeField]
        private UIElement descriptionTextElement;

        [SerializeField]
        private UIElement progressBarElement;

        [SerializeField]
        private LocalizedText amountTextOutline;

        [SerializeField]
        private LocalizedText amountTextInline;

        [SerializeField]
        private Color kissAmountTextColorOutline;

        [SerializeField]
        private Color kissAmountTextColorInline;

        [SerializeField]
        private Color achievementClaimableBackgroundColor;

        [SerializeField]
        private GameObject progressBarGameObject;

        [SerializeField]
        private RectTransform progressBarTransform;

        [SerializeField]
        private GameObject collectedTextGameObject;

        [SerializeField]
        private GameObject rewardTextGameObject;

        [SerializeField]
        private GameObject claimTextGameObject;

        [SerializeField]
        private GameObject claimButtonGameObject;

        [SerializeField]
        private GameObject rewardPaperBackgroundGameObject;

        [SerializeField]
        private GameObject claimButtonImageGameObject;

        [SerializeField]
        private Image achievementBackground;

        [SerializeField]
        private Image rewardIconSmall;

        [SerializeField]
        private Image rewardIconBig;

        [SerializeField]
        private Image achievementFadedIcon;

        [SerializeField]
        private Image achievementIcon;

        [SerializeField]
        private StickyButton claimStickyButton;

        [SerializeField]
        private BiomechanicStateHandler biomechanicStateHandler;

        [SerializeField]
        private Animator achievementContentItemAnimator;

        [SerializeField]
        private Animator claimButtonAnimator;

        private Achievement achievement;
        private GameRewardService gameRewardService;
        private ErrorPopupService errorPopupService;
        private ItemLibrary itemLibrary;
        /// <summary>
        /// Starts with an empty handler, so it can be raised without checking for subscribers.
        /// </summary>
        public event Action<Achievement> RewardClaimedEvent = delegate { };

        /// <summary>
        /// True from a claim press until the claim finishes, is abandoned, or turns out to be
        /// already claimed.
        /// </summary>
        public bool IsClaiming { get; private set; }

        private UIElementTextSetting titleTextSetting
        {
            get { return titleTextElement.Get<UIElementTextSetting>(); }
        }

        private UIElementTextSetting descriptionTextSetting
        {
            get { return descriptionTextElement.Get<UIElementTextSetting>(); }
        }

        private UIElementTextSetting progressBarText
        {
            get { return progressBarElement.Get<UIElementTextSetting>(); }
        }

        public Achievement Achievement
        {
            get { return achievement; }
        }

        private RewardClaimData rewardClaimedData;
        private RewardPopupService rewardPopupService;

        protected void Awake()
        {
            errorPopupService = GlobalServiceLocator.Instance.Get<ErrorPopupService>();
            itemLibrary = GlobalServiceLocator.Instance.Get<ItemLibrary>();
            gameRewardService = GlobalServiceLocator.Instance.Get<GameRewardService>();
            rewardPopupService = GlobalServiceLocator.Instance.Get<RewardPopupService>();
            claimStickyButton.onClick.AddListener(OnClaimClicked);
            // Everything that varies by state starts hidden, so Initialize only has to switch on
            // what it needs.
            DisableAllVolatileGameObjects();
        }

        public void Initialize(Achievement achievement)
        {
            this.achievement = achievement;

            // Title, description, progress bar and reward icon are set up the same way for every
            // state.
            SetupMainContent();

            rewardClaimedData = gameRewardService.GetCachedAchievementRewards(achievement.AchievementID);

            // Complete means Progress exactly equals Goal.
            if (achievement.Progress == achievement.Goal)
            {
                ChangeAchievemntIconState(true);
                // Without cached claim data, the reward is treated as not yet claimed. Only the
                // first cached reward's WasClaimed flag decides the state.
                if (rewardClaimedData != null)
                {
                    if (rewardClaimedData.Rewards[0].WasClaimed)
                    {
                        ChangeClaimTextState(false);
                        achievementContentItemAnimator.SetBool("wasClaimed", true);
                    }
                    else
                    {
                        ChangeClaimTextState(true);
                    }
                }
                else
                {
                    ChangeClaimTextState(true);
                }
            }
            else
            {
                rewardTextGameObject.SetActive(true);

                // activeInHierarchy is true only when the big icon was switched on (a reward
                // quantity of one) and the row itself is active in the scene.
                if (rewardIconBig.gameObject.activeInHierarchy)
                {
                    rewardPaperBackgroundGameObject.SetActive(true);
                }
                
                ChangeAchievemntIconState(false);

                // Shifts the reward icons and amount text 35 units down from where they are now. A
                // second Initialize on an in-progress row moves them again, 70 in total.
                PositionLowerRewardGameObjects();
            }
        }

        public void OnClaimClicked()
        {
            ClaimAchievementReward();
        }

        private void ClaimAchievementReward()
        {
            IsClaiming = true;
            // The button stays non-interactable while the request and any retry run, so repeated
            // presses do not send more claims.
            claimStickyButton.interactable = false;
            gameRewardService.ClaimAchievementRewards(achievement.AchievementID, (success, error, reward) =>
            {
                // Unity reports a destroyed component as equal to null, so this returns if the row
                // was destroyed before the reply arrived.
                if (this == null || !gameObject)
                {
                    return;
                }
                
                if (success)
                {
                    StartCoroutine(ShowRewardPopup(reward));
                }
                else
                {
                    errorPopupService.ShowErrorDialog(error, (errorResolved, layer) =>
                    {
                        if (this == null || !gameObject)
                        {
                            return;
                        }
                        
                        if (errorResolved)
                        {
                            // Retries the whole claim; the button remains disabled and IsClaiming
                            // stays true.
                            ClaimAchievementReward();
                        }
                        else
                        {
                            // A reward the server already counts as claimed ends the claim as if
                            // it had succeeded. It raises RewardClaimedEvent without changing the
                            // row's visuals.
                            if(error.ErrorType == "REWARD_ALREADY_CLAIMED")
                            {
                                IsClaiming = false;
                                RewardClaimedEvent(achievement);
                            }
                            else
                            {
                                // Any other unresolved error frees the button so the player can
                                // press claim again.
                                IsClaiming = false;
                                claimStickyButton.interactable = true;
                            }
                        }
                    }, "ANY");
                }
            });
        }

        private IEnumerator ShowRewardPopup(GameRewardClaimData reward)
        {
            var rewardItems = new List<WeaveItem>();
            // Turns each granted game item into a WeaveItem of the same type and quantity for the
            // reward popup.
            foreach (var player in reward.GameItems)
            {
                rewardItems.Add(new WeaveItem(player.ItemType, player.Quantity));
            }
            rewardPopupService.ShowRewardDialog(() =>
            {
                // This callback, handed to the popup, hides the claim status, button and reward
                // text. It then shows the collected text and starts the row's claimed animation.
                DisableRewardClaimStatusTextandButtonGameObjects();

                ChangeClaimTextState(false);
                achievementContentItemAnimator.SetTrigger("rewardClaimed");
            }, new ItemGainData("ACHIEVEMENT", false, null, achievement.AchievementID, null), rewardItems.ToArray());

            // The event is held back until the animator has passed through ListElementClaimed and
            // back to Idle.
            yield return biomechanicStateHandler.WaitUntillIsInState("ListElementClaimed");
            yield return biomechanicStateHandler.WaitUntillIsInState("Idle");

            IsClaiming = false;
            RewardClaimedEvent(achievement);
        }

        private void SetupMainContent()
        {
            titleTextSetting.SetData(achievement.Title);
            descriptionTextSetting.SetData(achievement.Description);

            SetupProgressBar();

            // Only the first reward item is used. A quantity above one shows the small icon with
            // an amount label; a quantity of one shows only the big icon.
            if (achievement.Reward.Items[0].Quantity > 1)
            {
                rewardIconSmall.sprite = itemLibrary.GetSprite(achievement.Reward.Items[0].ItemType);
                rewardIconSmall.gameObject.SetActive(true);
                SetUpAmountText(achievement.Reward.Items[0]);
            }
            else
            {
                rewardIconBig.sprite = itemLibrary.GetSprite(achievement.Reward.Items[0].ItemType);
                rewardIconBig.gameObject.SetActive(true);
            }
        }

        private void SetupProgressBar()
        {
            var progress = (float)achievement.Progress / achievement.Goal;

            // A full bar is hidden rather than drawn. Otherwise the text uses N0 grouping, so
            // Progress 1500 and Goal 2000 show "1,500/2,000" under a culture with comma
            // separators, and the bar is scaled to 0.75 wide.
            if (progress == 1)
            {
                progressBarGameObject.SetActive(false);
            }
            else
            {
                progressBarText.SetData(string.Format("{0}/{1}", achievement.Progress.ToString("N0"), achievement.Goal.ToString("N0")));
                progressBarTransform.localScale = new Vector3(progress, progressBarTransform.localScale.y, progressBarTransform.localScale.z);
            }
        }

        private void SetUpAmountText(WeaveItem item)
        {
            // Both the outline and inline labels get the same text, but only the outline object is
            // switched on here.
            amountTextOutline.UpdateText(achievement.Reward.Items[0].Quantity.ToString("N0"));
            amountTextInline.UpdateText(achievement.Reward.Items[0].Quantity.ToString("N0"));
            amountTextOutline.gameObject.SetActive(true);

            // Kiss rewards get their own colours; other item types keep the labels' existing
            // colours.
            if (item.ItemType == "kiss")
            {
                amountTextOutline.color = kissAmountTextColorOutline;
                amountTextInline.color  = kissAmountTextColorInline;
            }
        }

        private void ChangeAchievemntIconState(bool isCompleted)
        {
            // Complete rows show the full icon and others the faded one; the other icon is not
            // touched here.
            if (isCompleted)
            {
                achievementIcon.sprite = achievement.Image;
                achievementIcon.gameObject.SetActive(true);
            }
            else
            {
                achievementFadedIcon.sprite = achievement.Image;
                achievementFadedIcon.gameObject.SetActive(true);
            }
        }

        private void ChangeClaimTextState(bool isClaimable) 
        {
            // A claimable row gets the claimable animator flag, an enabled claim button, the
            // claimable background colour and the claim text.
            if (isClaimable)
            {
                achievementContentItemAnimator.SetBool("isClaimable", true);
                EnableClaimButton(true);
                achievementBackground.color = achievementClaimableBackgroundColor;
                claimTextGameObject.SetActive(true);
            }
            else
            {
                // Not claimable only adds the collected text; the claim button is left in whatever
                // state it already had.
                collectedTextGameObject.SetActive(true);
            }
        }

        private void PositionLowerRewardGameObjects()
        {
            var smallIconRect = rewardIconSmall.gameObject.GetComponent<RectTransform>();
            smallIconRect.localPosition = new Vector3(smallIconRect.localPosition.x, smallIconRect.localPosition.y - 35f, smallIconRect.localPosition.z);

            var BigIconRect = rewardIconBig.gameObject.GetComponent<RectTransform>();
            BigIconRect.localPosition = new Vector3(BigIconRect.localPosition.x, BigIconRect.localPosition.y - 35f, BigIconRect.localPosition.z);

            var amountTextRect = amountTextOutline.gameObject.GetComponent<RectTransform>();
            amountTextRect.localPosition = new Vector3(amountTextRect.localPosition.x, amountTextRect.localPosition.y - 35f, amountTextRect.localPosition.z);
        }

        private void DisableAllVolatileGameObjects()
        {
            DisableAchievementIconsGameObjects();
            DisableRewardIconAndAmoutTextGameObjects();
            DisableRewardClaimStatusTextandButtonGameObjects();
        }

        private void DisableAchievementIconsGameObjects()
        {
            achievementFadedIcon.gameObject.SetActive(false);
            achievementIcon.gameObject.SetActive(false);
        }

        private void DisableRewardIconAndAmoutTextGameObjects()
        {
            amountTextOutline.gameObject.SetActive(false);
            rewardIconSmall.gameObject.SetActive(false);
            rewardIconBig.gameObject.SetActive(false);
        }

        private void DisableRewardClaimStatusTextandButtonGameObjects()
        {
            // Also used after a successful claim, so the collected text is hidden here before
            // ChangeClaimTextState(false) shows it again.
            collectedTextGameObject.SetActive(false);
            claimTextGameObject.SetActive(false);
            EnableClaimButton(false);
            rewardTextGameObject.SetActive(false);
            rewardPaperBackgroundGameObject.SetActive(false);
        }

        private void EnableClaimButton(bool isEnabled)
        {
            // The button component, its animator and its image are switched on and off together.
            claimStickyButton.enabled = isEnabled;
            claimButtonAnimator.enabled = isEnabled;
            claimButtonImageGameObject.SetActive(isEnabled);
        }
    }
}
