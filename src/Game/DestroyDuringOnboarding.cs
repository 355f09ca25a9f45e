using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
	/// <summary>Destroys the given objects and components during onboarding</summary>
	public class DestroyDuringOnboarding : MonoBehaviour
	{
		/// <summary>GameObjects to destroy during onboarding</summary>
		[SerializeField]
		GameObject[] gameObjects;
		/// <summary>Components to destroy during onboarding</summary>
		[SerializeField]
		Component[] components;
		
		/// <summary>
		/// Once onboarding is finished, only this helper is removed and the listed objects stay.
		/// Before that, all listed items are destroyed for this scene load.
		/// </summary>
		protected void Awake()
		{
			if (GlobalServiceLocator.Instance.Get<OnboardingService>().GetCurrentStep() == OnboardingStep.Finish)
			{
				Destroy(this);
			}
			else
			{
				// Components go before GameObjects; Unity defers the actual destruction to the end
				// of the frame.
				foreach (Component component in components)
				{
					Destroy(component);
				}

				foreach (GameObject gameObject in gameObjects)
				{
					Destroy(gameObject);
				}
			}
		}
	}
}
