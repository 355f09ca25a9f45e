using Sticky.Utils;
using Sticky.Utils.Weave;
using UnityEngine;

namespace WeaveUI
{
	/// <summary>
	/// One achievement on the profile page: its title, progress towards its goal, and a mark when
	/// it has a reward to claim.
	/// </summary>
	public class ProfileAchievementEntry : MonoBehaviour
	{
		[SerializeField] private LocalizedText titleText;
		[SerializeField] private UIElement progressElement;
		[SerializeField] private GameObject rewardAvailableObject;

		public void Initialize(Achievement achievement, bool hasReward)
		{
			titleText.UpdateText(achievement.Title);
			progressElement.Get<UIElementTextSetting>().SetData(achievement.Progress + "/" + achievement.Goal);
			rewardAvailableObject.SetActive(hasReward);
		}
	}
}
