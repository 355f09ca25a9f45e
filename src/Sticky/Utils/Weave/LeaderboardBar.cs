/*
 * Fills one leaderboard row from a UserScore. Initialize looks up the avatar download service and
 * sets the rank display through SetRank. It tints the background when the entry is the current
 * user and writes the name and score through the text settings of the row's UI elements. Last, it
 * starts loading the avatar into the icon.
 */
using Sticky.GameLocalizer;
using Sticky.Utils.Downloads;
using Sticky.Utils.Localization;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.Weave
{
public class LeaderboardBar : MonoBehaviour
{
	[SerializeField]
	private Color youColor;
	[SerializeField]
	private Image imageBackground;
	[SerializeField]
	private Image starImage;
	[SerializeField]
	private Image rankImage;
	[SerializeField]
	private UIElement rankElement;
	private UIElementTextSetting rankText { get { return rankElement.Get<UIElementTextSetting>(); } }
	[SerializeField]
	private UIElement nameElement;
	private UIElementTextSetting nameText { get { return nameElement.Get<UIElementTextSetting>(); } }
	[SerializeField]
	private Image avatarIcon;
	[SerializeField]
	private UIElement scoreElement;
	private UIElementTextSetting scoreText { get { return scoreElement.Get<UIElementTextSetting>(); } }

	[SerializeField]
	private Sprite firstSprite;
	[SerializeField]
	private Sprite secondSprite;
	[SerializeField]
	private Sprite thirdSprite;

	private AvatarImageDownloadService avatarImageDownloadService;

	/// <summary>
	/// When timebased is set, Score is read as milliseconds and shown as
	/// minutes:seconds:milliseconds, with minutes capped at 99; for example 65432 becomes
	/// 01:05:432. Otherwise the number goes into the score text's "value" variable.
	/// </summary>
	public void Initialize(UserScore userScore, bool timebased = false)
	{
		avatarImageDownloadService = GlobalServiceLocator.Instance.Get<AvatarImageDownloadService>();
		SetRank(userScore.Rank);
		if (userScore.User.IsYou == Users.UserBoolValue.TRUE)
		{
			imageBackground.color = youColor;
		}

		nameText.SetData(new UnlocalizedStringItem(userScore.User.FirstName, StringItem.Effect.NoEffect));

		if (timebased)
		{
			System.TimeSpan t = System.TimeSpan.FromMilliseconds(userScore.Score);
			scoreText.SetData(string.Format("{0:00}:{1:00}:{2:000}",
				Mathf.Min((int) t.TotalMinutes, 99),
				t.Seconds,
				t.Milliseconds));
		}
		else
		{
			scoreText.SetVariable("value", new UnlocalizedStringItem(userScore.Score.ToString(), StringItem.Effect.NoEffect));
		}

		avatarImageDownloadService.LoadAvatar(avatarIcon, userScore.User.AvatarURL);
	}

	private void SetRank(int rank)
	{
		// A rank of -1 hides both images and shows "# ?"; the early return keeps the numeric text
		// from overwriting it.
		if (rank == -1)
		{
			rankImage.enabled = false;
			starImage.enabled = false;
			rankText.SetData("# ?");
			return;
		}
		else if (rank > 3)
		{
			rankImage.enabled = false;
			starImage.enabled = false;
		}
		else
		{
			// Ranks 1 to 3 show the star, hide the rank element and pick the matching medal
			// sprite. Ranks of zero or below, other than -1, also land here but match no case, so
			// the sprite is left unchanged.
			starImage.enabled = true;
			rankElement.gameObject.SetActive(false);
			switch (rank)
			{
				case 1:
				{
					rankImage.sprite = firstSprite;
					break;
				}

				case 2:
				{
					rankImage.sprite = secondSprite;
					break;
				}

				case 3:
				{
					rankImage.sprite = thirdSprite;
					break;
				}
			}
		}

		rankText.SetData(new UnlocalizedStringItem("#" + rank, StringItem.Effect.NoEffect));
	}
}
}
