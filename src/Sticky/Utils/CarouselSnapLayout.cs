using Sticky.Utils.Animations;
using Sticky.Utils.Tweening;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// A row of screens that shows one at a time: its children stand screenWidth apart, and it slides
	/// sideways so that the current screen sits where the first one starts.
	/// </summary>
	public class CarouselSnapLayout : MonoBehaviour
	{
		[SerializeField]
		private float screenWidth = 1080f;
		[SerializeField]
		private float snapDuration = 0.3f;
		/// <summary>
		/// Holds one dot a screen, in order: the current page's dot is active, the others inactive.
		/// </summary>
		[SerializeField]
		private Transform dots;

		/// <summary>
		/// The screen it shows or slides to.
		/// </summary>
		public int CurrentPage { get; private set; }

		public void AddChild(GameObject child)
		{
			child.transform.SetParent(transform, false);
			child.transform.localPosition = new Vector3((transform.childCount - 1) * screenWidth, 0f, 0f);
		}

		/// <summary>
		/// The screen nearest to the front now; during a slide it passes through the screens between.
		/// </summary>
		public int CurrentScreen()
		{
			return Mathf.Clamp(Mathf.RoundToInt(-transform.localPosition.x / screenWidth), 0, Mathf.Max(0, transform.childCount - 1));
		}

		public void GoToScreen(int screen)
		{
			SetPage(screen);
			StopAllCoroutines();
			StartCoroutine(Tween.Run(transform.localPosition.x, -screen * screenWidth, snapDuration, Easing.EaseOutExpo, SetX));
		}

		public void GoToScreenInstant(int screen)
		{
			SetPage(screen);
			StopAllCoroutines();
			SetX(-screen * screenWidth);
		}

		protected void Awake()
		{
			SetPage(CurrentPage);
		}

		private void SetPage(int screen)
		{
			CurrentPage = screen;
			WeaveUI.DotControllerUI[] pageDots = dots.GetComponentsInChildren<WeaveUI.DotControllerUI>(true);
			for (int i = 0; i < pageDots.Length; i++)
			{
				pageDots[i].SwitchState(i == screen);
			}
		}

		private void SetX(float x)
		{
			transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
		}
	}
}
