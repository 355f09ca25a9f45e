/*
 * In Awake, destroys the listed GraphicRaycasters, so their canvases stop taking pointer input,
 * when the current onboarding step is one of the listed steps. Otherwise it destroys only this
 * component and leaves the raycasters in place.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	/// <summary>Destroys the given graphic raycasters during the listed onboarding steps</summary>
	public class DestroyGraphicRaycasterDuringOnboardingSteps : MonoBehaviour
	{
		[SerializeField]
		OnboardingStep[] steps;
		[SerializeField]
		GraphicRaycaster[] components;

		protected void Awake()
		{
			if (!steps.Contains(GlobalServiceLocator.Instance.Get<OnboardingService>().GetCurrentStep()))
			{
				Destroy(this);
			}
			else
			{
				foreach (Component component in components)
				{
					Destroy(component);
				}
			}
		}
	}
}
